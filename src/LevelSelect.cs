/*
 * Builds the paged level grid for the active sector and handles paging, dragging, controller
 * navigation and scene loading. Start picks a skin from the sector key and shows the matching
 * background. It then spawns one LevelSelectButton per level in pages of columns by rows and
 * stores the container position that shows each page. Update lets the player drag the container
 * sideways; a drag that comes within 5 units of another page switches activePageIndex, and DoSnap
 * then eases the container there. The next and prev buttons change the index directly, and loading
 * runs through LoadingSequ, which drives the door transition's progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelect : MonoBehaviour
{
    [Header("GO")]
    public LevelSelect.MoveStates moveState;
    public LevelSelect.MoveStates lastMoveState;
    /// <summary>
    /// World position at the press that started the drag; DoMove measures the drag offset from it.
    /// </summary>
    Vector3 mouseDownPosWorld;
    /// <summary>
    /// The page whose position is the base of the drag offset; it stays fixed for the whole drag.
    /// </summary>
    int pageIndexAtStartOfDrag;
    Vector3 lastMousePos;
    public bool dragActive;
    public Camera menuCam;
    public DoorBlende doorTrans;
    public LevelSelect.LevelSelectSkins currentSkin;

    [Header("Grp")]
    public LevelSelectButton _button;
    public tk2dUIItem nextButton;
    public tk2dUIItem prevButton;
    public tk2dUIItem exitButton;
    public TMPro.TextMeshPro _headline;

    [Header("Skins")]
    public GameObject hillBG;
    public GameObject bookBG;
    public GameObject spaceBG;
    public GameObject bonusBG;


    /// <summary>
    /// Ten buttons per page: five columns by two rows.
    /// </summary>
    int columns = 5;
    int rows = 2;
    /// <summary>
    /// Vertical lift applied to the container and to every stored page position.
    /// </summary>
    Vector3 pageOffset = new Vector3(0f, 0.4f, 0f);
    Vector3 startPos;
    GameObject pageContainer;
    public int activePageIndex;
    Vector3[] pagePositions;
    List<GameObject> pages;
    int numberOfPages;



    string triggerdLevelToLoad;
    public UiController _uiController;

    /// <summary>
    /// Skins
    /// </summary>
    public enum LevelSelectSkins
    {
        Hill,
        Book,
        Space,
        MAHLER,
        PIXEL,
        MEIER,
        STAMM
    }

    void Start()
    {
        doorTrans.Open();
        pages = new List<GameObject>();

        // The sector's first level is always marked cleared before any buttons are built.
        GameStats.SetIsCleared(StageList.GetFirstLevelOfSector(StageList.activeSectorKey));
        // If no branch matches, currentSkin keeps the value set in the inspector.
        if (StageList.activeSectorKey == 0 || StageList.activeSectorKey == StageList.SectorKeys.Hills_02)
        {
            currentSkin = LevelSelectSkins.Hill;
        }
        else if (StageList.activeSectorKey == StageList.SectorKeys.Book_01 || StageList.activeSectorKey == StageList.SectorKeys.Book_02)
        {
            currentSkin = LevelSelectSkins.Book;
        }

        else if (StageList.activeSectorKey == StageList.SectorKeys.Space_01 || StageList.activeSectorKey == StageList.SectorKeys.Space_02)
        {
            currentSkin = LevelSelectSkins.Space;
        }
        else if (StageList.activeSectorKey == StageList.SectorKeys.Mahler)
        {
            currentSkin = LevelSelectSkins.MAHLER;
        }

        else if (StageList.activeSectorKey == StageList.SectorKeys.Michel)
        {
            currentSkin = LevelSelectSkins.MEIER;
        }

        else if (StageList.activeSectorKey == StageList.SectorKeys.Pixel)
        {
            currentSkin = LevelSelectSkins.PIXEL;
        }

        else if (StageList.activeSectorKey == StageList.SectorKeys.Faerber)
        {
            currentSkin = LevelSelectSkins.STAMM;
        }

        //Set Skin
        if (currentSkin == LevelSelectSkins.Hill)
        {
            hillBG.SetActive(true);
            bookBG.SetActive(false);
            spaceBG.SetActive(false);
            bonusBG.SetActive(false);
        }

        else if (currentSkin == LevelSelectSkins.Book)
        {
            hillBG.SetActive(false);
            bookBG.SetActive(true);
            spaceBG.SetActive(false);
            bonusBG.SetActive(false);
        }

        else if (currentSkin == LevelSelectSkins.Space)
        {
            hillBG.SetActive(false);
            bookBG.SetActive(false);
            spaceBG.SetActive(true);
            bonusBG.SetActive(false);
        }
        else if (currentSkin == LevelSelectSkins.MAHLER)
        {
            // The MAHLER, MEIER, PIXEL and STAMM skins all use the bonus background.
            hillBG.SetActive(false);
            bookBG.SetActive(false);
            spaceBG.SetActive(false);
            bonusBG.SetActive(true);
        }
        else if (currentSkin == LevelSelectSkins.MEIER)
        {
            hillBG.SetActive(false);
            bookBG.SetActive(false);
            spaceBG.SetActive(false);
            bonusBG.SetActive(true);
        }
        else if (currentSkin == LevelSelectSkins.PIXEL)
        {
            hillBG.SetActive(false);
            bookBG.SetActive(false);
            spaceBG.SetActive(false);
            bonusBG.SetActive(true);
        }
        else if (currentSkin == LevelSelectSkins.STAMM)
        {
            hillBG.SetActive(false);
            bookBG.SetActive(false);
            spaceBG.SetActive(false);
            bonusBG.SetActive(true);
        }



        // The localization key is the sector key's enum name followed by Headline.
        _headline.text = Localization.Get(StageList.activeSectorKey.ToString() + "Headline");

        //Get all levels ordered in sectors:

        List<string> allLevels = new List<string>();
        allLevels = StageList.getLevelsOfWorld(StageList.activeSectorKey);

        //Space out the pages:
        int buttonsPerPage = rows * columns;
        int allLevelsLength = allLevels.Count;
        // Rounded up so a partial last page still gets one: 23 levels give 3 pages, and the last
        // holds 3 buttons.
        numberOfPages = Mathf.CeilToInt((float)allLevels.Count / buttonsPerPage);
        pagePositions = new Vector3[numberOfPages];
        // A global level index across pages, so labels and Init indices keep counting from one
        // page to the next.
        int index = 0;

        pageContainer = new GameObject();
        pageContainer.name = "PageContainer";
        pageContainer.transform.position = pageContainer.transform.position + pageOffset;

        //spawn leveslButtons
        for (int pageIndex = 0; pageIndex < numberOfPages; pageIndex++)
        {
            GameObject page = new GameObject();
            pages.Add(page);
            page.transform.parent = pageContainer.transform;
            page.name = "Page" + pageIndex;
            int indexRow = 0;
            int indexColumn = 0;
            float padding = 1.5f;
            // Shifts the grid left by (5 × 1.5) / 2 − 1 = 2.75, so the five columns sit at x
            // -2.75, -1.25, 0.25, 1.75 and 3.25.
            Vector3 halfSpacing = new Vector3((columns * padding) / 2f-1f, 0f, 0f);
            Vector3 pageSpacing = Vector3.zero;
            for (int i = 0; i < buttonsPerPage; i++)
            {
                // Stops filling the last page once every level has a button.
                if (index >= allLevelsLength)
                    break;

                LevelSelectButton _newOne = Instantiate(_button).GetComponent<LevelSelectButton>();
                _newOne.Init(allLevels[index], this, index);
                _newOne.SetSkin(currentSkin);
                // Labels are 1-based.
                _newOne.SetLabel(index + 1);
                index++;
                _newOne.transform.parent = page.transform;
                Vector3 _position = new Vector3(indexColumn * padding, -indexRow * padding);
                

                // The position was taken before advancing, so after the fifth column the next
                // button starts row 1 at y -1.5.
                if (indexColumn >= columns - 1)
                {
                    indexColumn = 0;
                    indexRow++;
                }
                else
                    indexColumn++;
                

                _newOne.transform.localPosition = _position - halfSpacing + pageSpacing;
            }
            // Pages sit 5 × 1.5 × 1.5 = 11.25 units apart.
            float offsetForWidth = columns * padding *1.5f;
            Vector3 pageOffset = new Vector3(offsetForWidth * pageIndex, 0f, 0f);

            page.transform.localPosition = pageOffset;
            // The local pageOffset shadows the field. The container position that shows a page is
            // (-11.25 * pageIndex, 0.4, 0).
            pagePositions[pageIndex] = -pageOffset + this.pageOffset;
        }

        // Sets the prev and next buttons' visibility for page 0 before any input.
        RefreschButtons();

        if (_uiController)
        {
            // Controller navigation is wired only when a UiController is assigned.
            SetupNeigbours();
        }
    }

    // Subscribes on each enable, as OnDisable unsubscribes.
    private void OnEnable()
    {
        nextButton.OnClick += TriggerNextPage;
        prevButton.OnClick += TriggerPrevPage;
        exitButton.OnClick += TriggerExit;
    }

    private void OnDisable()
    {
        nextButton.OnClick -= TriggerNextPage;
        prevButton.OnClick -= TriggerPrevPage;
        exitButton.OnClick -= TriggerExit;
    }

    private void SetupNeigbours()
    {
        // Only page 0's buttons are linked, and at least one must exist because index 0 is read.
        UiControllerNavigation[] _allLevelButtons = pages[0].GetComponentsInChildren<UiControllerNavigation>();
        _uiController.activeButton = _allLevelButtons[0];
        UiControllerNavigation _exitNav = exitButton.GetComponent<UiControllerNavigation>();

        // Pairs each button with the next by index, which assumes index order follows the grid
        // left to right, top to bottom.
        for(int i = 0; i <_allLevelButtons.Length-1; i++)
        {
            //get right neighbors:
            if (_allLevelButtons[i].transform.position.x < _allLevelButtons[i + 1].transform.position.x && _allLevelButtons[i].transform.position.y == _allLevelButtons[i+1].transform.position.y)
            {
                // Linked only when the next button lies to the right on the same row, so the wrap
                // from index 4 to index 5 gets no horizontal link.
                _allLevelButtons[i].rightButton = _allLevelButtons[i + 1];
                _allLevelButtons[i + 1].leftButton = _allLevelButtons[i];
            }

            // The button below is five indices on, so index 2 links to 7; an index whose result
            // falls past the array gets no bottom link.
            int _lowerIndex = GetIndexBeneath(i);
            
            if(_lowerIndex<_allLevelButtons.Length)
            {
                _allLevelButtons[i].bottomButton = _allLevelButtons[_lowerIndex];
                _allLevelButtons[_lowerIndex].topButton = _allLevelButtons[i];
            }

            //check exitbutton top
            if(i == IndexBottomLeft())
            {
                // The exit button sits left of the bottom-left button, which is index 5 with the
                // default grid. If page 0 has fewer than 7 buttons, the loop never reaches index 5
                // and no link is made.
                _exitNav.rightButton = _allLevelButtons[i];
                _allLevelButtons[i].leftButton = _exitNav;
            }
        }

    }

    private int GetIndexBeneath(int myIndex)
    {
        return myIndex + columns;
    }

    private int IndexBottomLeft()
    {
        return ((columns * rows) - columns);
    }

    void Update()
    {
        // Dragging is disabled with fewer than two pages.
        if (pagePositions.Length < 2)
            return;

        if (Input.GetButtonDown("Fire1"))
        {
            mouseDownPosWorld = menuCam.ScreenToWorldPoint(Input.mousePosition);
            pageIndexAtStartOfDrag = activePageIndex;
            dragActive = true;
        }

        // Move lasts while Fire1 is held and no page switch has ended the drag; anything else
        // snaps.
        if (Input.GetButton("Fire1") && dragActive)
            moveState = LevelSelect.MoveStates.Move;
        else
            moveState = MoveStates.Snapping;

        if (moveState == MoveStates.Move)
            DoMove();
        else if (moveState == MoveStates.Snapping)
            DoSnap();

    }

    void DoSnap()
    {

        // Each frame the container covers a fraction 4 × deltaTime of the remaining distance.
        pageContainer.transform.position = Vector3.Lerp(pageContainer.transform.position, pagePositions[activePageIndex], 4f * Time.deltaTime);
    }

    void DoMove()
    {
        // Only the horizontal part of the cursor's movement, in world units, counts.
        Vector3 mouseDeltaWorld = new Vector3(menuCam.ScreenToWorldPoint(Input.mousePosition).x, 0) - new Vector3(mouseDownPosWorld.x, 0);

        Vector3 pOld = pagePositions[pageIndexAtStartOfDrag];
        // Eased toward the drag's start page plus the offset rather than jumping there.
        Vector3 unclampedPosition = Vector3.Lerp(pageContainer.transform.position, pOld + mouseDeltaWorld, 10f * Time.deltaTime);

        float snapDist = 5f;


        for (int i = 0; i < pagePositions.Length; i++)
        {
            // Example: with pages at x 0 and -11.25, dragging left makes page 1 active once the
            // container's x reaches -6.25 or less.
            if (Mathf.Abs(unclampedPosition.x - pagePositions[i].x) <= snapDist && activePageIndex != i)
            {

                Debug.Log("NEW ACTIVE: "+i +" old Active"+ activePageIndex);
                activePageIndex = i;
                RefreschButtons();
                // Ends the drag so the container snaps to the new page, even while Fire1 stays
                // held, until the next press.
                dragActive = false;
                return;
            }
        }
        pageContainer.transform.position = unclampedPosition;
    }



    void TriggerNextPage()
    {
        // There is no range check here; RefreschButtons hides next on the last page and prev on
        // the first.
        activePageIndex++;
        RefreschButtons();
    }

    void TriggerPrevPage()
    {

        activePageIndex--;
        RefreschButtons();
    }

    void RefreschButtons()
    {

        if (activePageIndex == 0)
            prevButton.gameObject.SetActive(false);
        else
            prevButton.gameObject.SetActive(true);

        // Next shows only while a later page exists.
        if (activePageIndex < pagePositions.Length - 1)
            nextButton.gameObject.SetActive(true);
        else
            nextButton.gameObject.SetActive(false);
    }

    void TriggerExit()
    {
        Debug.Log("Any other platform");
        StartCoroutine(LoadingSequ("WorldMap_02"));
    }

    public void TriggerLoadLevel(string _levelToLoad)
    {
        triggerdLevelToLoad = _levelToLoad;
        // Stored in a static field, so the value outlives the scene change.
        StaticGameVar.nextStageType = GameStateHandlerV02.TypesOfStage.regularStory;

        AudioController.StopAll();

        StartCoroutine(LoadingSequ(triggerdLevelToLoad));
    }

    IEnumerator LoadingSequ(string _sceneToLoad)
    {
        doorTrans.Close();
        doorTrans.SetLoading(0f);
        // Gives the door's close time to play before loading begins.
        yield return new WaitForSeconds(0.5f);
        yield return null;

        AsyncOperation ao = SceneManager.LoadSceneAsync(_sceneToLoad);
        // Holds activation so the progress bar can run; Unity then halts progress at 0.9 until
        // activation is allowed.
        ao.allowSceneActivation = false;
        while (!ao.isDone)
        {
            // Maps the 0 to 0.9 load range to 0 to 1 for the door's bar, so progress 0.45 shows as
            // 0.5.
            doorTrans.SetLoading(Mathf.Clamp01(ao.progress / 0.9f));
            if(ao.progress == 0.9f)
            {
                // Releases the held scene once loading reaches the 0.9 stop, after which isDone
                // ends the loop.
                ao.allowSceneActivation = true;
            }
            yield return null;
        }
    }

    
    public enum MoveStates
    {
        Snapping,
        Move,
        InitSnap
    }
}
