// The world map (WorldMap_02), the level select that every sector shares (HillSelect, skinned by the
// active sector) and the node map of the stages (LevelSelect). Their tk2d buttons are wired as the
// scenes wire them: scripts subscribe to their own items, the others name a method on a message target.
using TMPro;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The six main sectors in their order on the map; index i places the sector's button at x =
    /// -7.5 + 3i, so Hills_01 sits at -7.5 and Space_02 at 7.5.
    /// </summary>
    static readonly StageList.SectorKeys[] Sectors =
    {
        StageList.SectorKeys.Hills_01, StageList.SectorKeys.Hills_02, StageList.SectorKeys.Book_01,
        StageList.SectorKeys.Book_02, StageList.SectorKeys.Space_01, StageList.SectorKeys.Space_02,
    };

    /// <summary>
    /// The four bonus worlds, in the row below the sectors; the costs array in WorldMap is read
    /// with the same index, so the two must keep the same length.
    /// </summary>
    static readonly StageList.SectorKeys[] BonusWorlds =
    {
        StageList.SectorKeys.Mahler, StageList.SectorKeys.Michel, StageList.SectorKeys.Pixel, StageList.SectorKeys.Faerber,
    };

    /// <summary>The sectors in a row, the bonus worlds below them, the purchase window and the news.</summary>
    static void WorldMap()
    {
        // The WorldMap and Pause scripts sit on the camera object itself, not on an object of
        // their own.
        Camera cam = Camera("Main Camera");
        cam.orthographic = true;
        cam.gameObject.AddComponent<WorldMap>();
        cam.gameObject.AddComponent<Pause>();

        WorldManager manager = Make<WorldManager>("WorldManager");
        // The manager's loadingBar is the door's own bar, so both scripts drive one Image.
        manager.door = Door(Make("Canvas").transform);
        manager.loadingBar = manager.door.loadingBar;
        manager.exitButton = Item("ExitButton", new Vector3(-7.5f, 4f, 0f));
        manager.characters = Make("Characters");
        manager.l_money = Make<TextMeshPro>("MoneyLabel");
        manager.l_money.transform.position = new Vector3(7f, 4f, 0f);

        // Buttons are three units apart from x = -7.5; for example, i = 2 puts Book_01 at (-1.5,
        // 1, 0).
        for (int i = 0; i < Sectors.Length; i++)
        {
            tk2dUIItem item = Item("World_" + Sectors[i], new Vector3(-7.5f + 3f * i, 1f, 0f));
            WorldSelectButton world = item.gameObject.AddComponent<WorldSelectButton>();
            world.worldKey = Sectors[i];
            world.uiButton = item;
            world.lockObject = Make("Lock", item.transform);
            MapSignOf(item);
            item.gameObject.AddComponent<Pause>();
        }
        // Cost per bonus world, read with the same index as BonusWorlds: Mahler costs 2 and
        // Faerber 5; a fifth bonus world without a fifth cost would throw
        // IndexOutOfRangeException.
        int[] costs = { 2, 3, 4, 5 };
        for (int i = 0; i < BonusWorlds.Length; i++)
        {
            tk2dUIItem item = Item("Bonus_" + BonusWorlds[i], new Vector3(-4.5f + 3f * i, -2f, 0f));
            WorldSelectBonus bonus = item.gameObject.AddComponent<WorldSelectBonus>();
            bonus.worldKey = BonusWorlds[i];
            bonus._button = item;
            bonus._lock = Make("Lock", item.transform);
            bonus.cost = costs[i];
            bonus.canBuyHint = Make("CanBuyHint", item.transform);
            bonus.unlockParticle = Make<ParticleSystem>("UnlockParticle", item.transform);
            bonus._unlockAnimation = Make<Animator>("WorldIcon", item.transform);
            // Blank placeholder named after the key, such as "IconMahler".
            bonus.worldIcon = Art("Icon" + BonusWorlds[i]);
            MapSignOf(item);
            item.gameObject.AddComponent<Pause>();
        }

        UnlockWindow window = Make<UnlockWindow>("UnlockWindow");
        window.windowGRP = Make("Window", window.transform);
        // With the camera at z = -10, the window at z = -1 is nearer than the world buttons at z =
        // 0, so it sits in front of them; its buttons are placed at z = -1 too.
        window.windowGRP.transform.position = new Vector3(0f, 0f, -1f);
        window.l_BonusHeader = Make<TextMeshPro>("Header", window.windowGRP.transform);
        window.l_des = Make<TextMeshPro>("Description", window.windowGRP.transform);
        window.l_price = Make<TextMeshPro>("Price", window.windowGRP.transform);
        window.l_collectMore = Make<TextMeshPro>("CollectMore", window.windowGRP.transform);
        window.l_collectMore.text = "Collect more goodies!";
        window._worldIcon = Make<SpriteRenderer>("Icon", window.windowGRP.transform);
        // Item sets the world position after parenting, so (1.5, -2, -1) is a world position
        // whatever the parent's transform.
        window.b_unlock = Item("UnlockButton", new Vector3(1.5f, -2f, -1f), window.windowGRP.transform);
        window.b_closeWindow = Item("CloseWindow", new Vector3(3.5f, 2f, -1f), window.windowGRP.transform);

        NewsManager news = Make<NewsManager>("NewsManager");
        news.newsObject = Make("News");
        news.newsObject.transform.position = new Vector3(0f, 0f, -1f);
        Make<TextMeshPro>("NewsText", news.newsObject.transform).text = "News";
        // The close button is a child of newsObject, so it is hidden together with the news in the
        // next step.
        Send(Item("CloseNews", new Vector3(3.5f, 2f, -1f), news.newsObject.transform), news.gameObject, "HideNews");
        // Deactivated only after its children are built, so the news starts hidden with its
        // content already in place.
        news.newsObject.SetActive(false);
        tk2dUIItem newsButton = Send(Item("NewsButton", new Vector3(7.5f, 4f, 0f)), news.gameObject, "ShowNews");
        news.worldUiButtons = new[] { manager.exitButton.gameObject, newsButton.gameObject };
    }

    /// <summary>The sign above a world: its name, the hearts of its stages (0 to 3), its pop-up animation.</summary>
    static void MapSignOf(tk2dUIItem world)
    {
        MapSign sign = Make<MapSign>("Sign", world.transform);
        // The sign is 1.2 units above its world button, in the button's local space.
        sign.transform.localPosition = new Vector3(0f, 1.2f, 0f);
        sign.hearts = new SpriteRenderer[3];
        // Three heart slots, one for each heart a stage can earn.
        for (int i = 0; i < 3; i++) sign.hearts[i] = Make<SpriteRenderer>("Heart" + i, sign.transform);
        sign.bg = Make<SpriteRenderer>("Background", sign.transform);
        sign._txt = Make<TextMeshPro>("Name", sign.transform);
        sign._animGrp = sign.gameObject.AddComponent<Animation>();
        sign.heartOn = Art("heartOn");
        // The label script on the world button is handed its sign here.
        world.gameObject.AddComponent<WorldMapLevelInfoLabel>()._sign = sign;
    }

    /// <summary>The stages of the active sector on pages of ten; a stage button sends LoadStage to itself.</summary>
    static void HillSelect()
    {
        Camera cam = Camera("Main Camera");
        cam.orthographic = true;
        LevelSelect select = Make<LevelSelect>("LevelSelect");
        select.menuCam = cam;
        // The level select is handed the same DoorBlende type the other scenes use.
        select.doorTrans = Door(Make("Canvas").transform);
        select._headline = Make<TextMeshPro>("Headline");
        select._headline.transform.position = new Vector3(0f, 4f, 0f);
        select.nextButton = Item("NextButton", new Vector3(7f, -3.5f, 0f));
        select.prevButton = Item("PrevButton", new Vector3(-7f, -3.5f, 0f));
        select.exitButton = Item("ExitButton", new Vector3(-7.5f, 4f, 0f));
        // All four backgrounds are created active; none is chosen here.
        select.hillBG = Make("HillBG");
        select.bookBG = Make("BookBG");
        select.spaceBG = Make("SpaceBG");
        select.bonusBG = Make("BonusBG");

        // Built with CreatingAssets set, so this button is an asleep template that copies are made
        // from, not a button in the scene.
        LevelSelectButton button = Asset(() =>
        {
            tk2dUIItem item = Item("LevelButton", Vector3.zero);
            LevelSelectButton levelButton = item.gameObject.AddComponent<LevelSelectButton>();
            // The button messages its own object, where LevelSelectButton sits.
            Send(item, item.gameObject, "LoadStage");
            levelButton._text = Make<TextMesh>("Number", item.transform);
            levelButton.baseBlock = Make<SpriteRenderer>("Block", item.transform);
            levelButton.lockImage = Make("Lock", item.transform);
            levelButton.heartGRP = Make("Hearts", item.transform);
            levelButton.hearts = new SpriteRenderer[3];
            levelButton.emptyHeart = Art("emptyHeart");
            for (int i = 0; i < 3; i++)
            {
                levelButton.hearts[i] = Make<SpriteRenderer>("Heart" + i, levelButton.heartGRP.transform);
                // Every heart starts as the empty sprite.
                levelButton.hearts[i].sprite = levelButton.emptyHeart;
            }
            return levelButton;
        });
        // These fields are set after Asset returns; they go on the same asleep template.
        button.fullHeart = Art("fullHeart");
        button.hillBlock = Art("hillBlock");
        button.bookBlock = Art("bookBlock");
        button.spaceBlock = Art("spaceBlock");
        button.bonusBlock = Art("bonusBlock");
        select._button = button;
    }

    /// <summary>The node map: a node for each stage, the characters, the cover tiles and the camera that follows them.</summary>
    static void NodeMap()
    {
        Camera cam = Camera("Main Camera");
        cam.orthographic = true;
        cam.gameObject.AddComponent<Pause>();
        CardCam cardCam = cam.gameObject.AddComponent<CardCam>();
        cardCam.dragIndicator = Make("DragIndicator");

        LevelSelectManager manager = Make<LevelSelectManager>("LevelSelectManager");
        manager.Door = manager.gameObject.AddComponent<Animation>();
        // Chained assignment: one Characters object is both the manager's characters and the
        // object the camera follows.
        manager.caracters = cardCam.targetObject = Make("Characters");
        manager.appearEffect = Prefab<tk2dSpriteAnimator>("AppearEffect");
        manager.BlackArea = Prefab<tk2dSprite>("BlackArea").gameObject;
        LevelDescription[] stages = StageList.getLevelDescriptions();
        manager.allLevelNodes = new LevelSelectNode[stages.Length];
        for (int i = 0; i < stages.Length; i++)
        {
            // Ten nodes per row, four units apart, with rows going upward; for example, i = 13
            // gives (12, 4, 0).
            LevelSelectNode node = Item("Node" + i, new Vector3(4f * (i % 10), 4f * (i / 10), 0f)).gameObject.AddComponent<LevelSelectNode>();
            node.numberField = Make<tk2dTextMesh>("Number", node.transform);
            node.sprite = node.gameObject.AddComponent<tk2dSprite>();
            node.sprite.SetSprite("LevelSelectLocked");
            // Every node starts with no neighbours.
            node.nextNeigbours = new LevelSelectNode[0];
            manager.allLevelNodes[i] = node;
        }
        // 36 is the x of the tenth column (4 × 9); 28 is the y of the eighth row (4 × 7).
        cardCam.border = new Rect(0f, 0f, 36f, 28f);
        // Parented to the camera so it moves with it; the world position (0, -3, 0) becomes local
        // (0, -3, 10) under the camera at z = -10.
        Send(Item("BackButton", new Vector3(0f, -3f, 0f), cam.transform), manager.gameObject, "BackToMain");
    }

    /// <summary>A tk2d button that the pointer reaches through its collider.</summary>
    static tk2dUIItem Item(string name, Vector3 position, Transform parent = null)
    {
        GameObject go = Make(name, parent);
        go.transform.position = position;
        // The pointer reaches the item only through this collider, 1.2 units wide and high.
        go.AddComponent<BoxCollider>().size = new Vector3(1.2f, 1.2f, 0.2f);
        return go.AddComponent<tk2dUIItem>();
    }

    /// <summary>tk2d's message target: a click of the item calls methodName on target's scripts.</summary>
    static tk2dUIItem Send(tk2dUIItem item, GameObject target, string methodName)
    {
        item.sendMessageTarget = target;
        item.SendMessageOnClickMethodName = methodName;
        // Returns the item so it can be created, wired and stored in one expression.
        return item;
    }

    /// <summary>Missing art: a blank placeholder sprite of that name.</summary>
    static Sprite Art(string name)
    {
        // Each call makes a new sprite, so two calls with the same name give two different
        // objects.
        return new Sprite { name = name };
    }
}
