/*
 * One level tile in the level grid. Init decides whether it opens the level or its start cutscene
 * and shows either a lock or the earned hearts; uncleared levels also get their collider disabled.
 * SetSkin picks the base block sprite, and LoadStage hands the stored scene name to LevelSelect.
 */
using UnityEngine;

public class LevelSelectButton : MonoBehaviour
{
    public TextMesh _text;
    string levelToLoad;
    string levelToLoadAfterCutscene;

    [Header("Hearts")]

    public GameObject heartGRP;
    public GameObject lockImage;
    public Sprite emptyHeart;
    public Sprite fullHeart;

    public Sprite hillBlock;
    public Sprite bookBlock;
    public Sprite spaceBlock;
    public Sprite bonusBlock;

    public SpriteRenderer[] hearts;
    public SpriteRenderer baseBlock;

    LevelSelect _menuHandler;
    bool isBonus;

    public void Init(string _level, LevelSelect _handler, int _indexOfStageInSector)
    {
        // A null cutscene name means the level loads directly.
        string startCs = StageList.GetStartCutscene(_level);
        isBonus = StageList.IsBonus(StageList.activeSectorKey, _indexOfStageInSector);

        if (startCs == null)
        {
            levelToLoad = _level;
        }
        else
        {
            // The cutscene loads first, and the level name is kept in levelToLoadAfterCutscene.
            levelToLoad = startCs;
            levelToLoadAfterCutscene = _level;
        }

        _menuHandler = _handler;
        if (GameStats.isCleared(_level))
        {
            lockImage.SetActive(false);
            heartGRP.SetActive(true);
            int _hearts = GameStats.GetHearts(_level);

            // Fills the first _hearts sprites while the rest keep their prefab sprite; 2 hearts
            // fill slots 0 and 1.
            for (int i = 0; i < _hearts; i++)
            {
                hearts[i].sprite = fullHeart;
            }

        }
        else
        {
            lockImage.SetActive(true);
            heartGRP.SetActive(false);
            // With its collider off, the locked button can't be clicked.
            this.GetComponent<Collider>().enabled = false;
        }
    }

    public void SetLabel(int index)
    {
        _text.text = index + "";
    }

    public void SetSkin(LevelSelect.LevelSelectSkins _skin)
    {
        // A skin that matches no branch leaves the base sprite as it is.
        if (_skin == LevelSelect.LevelSelectSkins.Hill)
            baseBlock.sprite = hillBlock;
        else if (_skin == LevelSelect.LevelSelectSkins.Book)
            baseBlock.sprite = bookBlock;
        else if (_skin == LevelSelect.LevelSelectSkins.Space)
            baseBlock.sprite = spaceBlock;
        else if(_skin == LevelSelect.LevelSelectSkins.MAHLER ||_skin == LevelSelect.LevelSelectSkins.MEIER || _skin == LevelSelect.LevelSelectSkins.STAMM || _skin == LevelSelect.LevelSelectSkins.PIXEL)
            baseBlock.sprite = bonusBlock;
    }

    public void LoadStage()
    {
        AudioController.StopAll();

       _menuHandler.TriggerLoadLevel(levelToLoad);

    }

    
}
