// The online world (OpenWorld02): the uploaded levels as selectors with their info screen, the
// account tab (profile, stats, login and create forms, the OK overlay) and the ways out to the menu
// and into the level editor. The forms' text fields are OnGUI fields (`gui field N`, `type TEXT`).
using TMPro;
using UnityEngine;

public static partial class Scenes
{
    static void OpenWorld()
    {
        // The scene is flat and orthographic. Depth orders the layers: the level selectors at z =
        // 0, the info screen at -1, the account tab at -2 and the OK overlay at -3.
        Camera("Main Camera").orthographic = true;
        // OpenWorldManagement and UserStatsManagement share this one GetDataFromServer.
        GetDataFromServer server = Make<GetDataFromServer>("ServerData");

        OpenWorldManagement world = Make<OpenWorldManagement>("OpenWorld");
        world.server = server;
        world.selectorParent = Make("Levels").transform;
        world.selectorParent.position = new Vector3(-6f, 3f, 0f);
        // The selector prefab is a tk2d item with a WorldMapSelector, a name label 0.8 below its
        // centre and an icon sprite on the same object.
        world.selectorPrefab = Asset(() =>
        {
            tk2dUIItem item = Item("Level", Vector3.zero);
            WorldMapSelector selector = item.gameObject.AddComponent<WorldMapSelector>();
            selector._textMesh = MeshText("Name", item.transform, -0.8f);
            selector.icon = item.gameObject.AddComponent<tk2dSprite>();
            return selector;
        });
        // The info screen and its Play and Close buttons sit at z = -1, in front of the selectors.
        world.infoScreen = Make<WorldMapInfoScreen>("InfoScreen");
        world.infoScreen.transform.position = new Vector3(0f, 0f, -1f);
        world.infoScreen.infoText = MeshText("Info", world.infoScreen.transform, 2f);
        world.infoScreen.highscoreText = MeshText("Highscore", world.infoScreen.transform, 0f);
        world.b_Play = Item("PlayLevel", new Vector3(2f, -3f, -1f), world.infoScreen.transform);
        world.b_CloseInfo = Item("CloseInfo", new Vector3(4f, 3f, -1f), world.infoScreen.transform);

        UserStatsManagement user = Make<UserStatsManagement>("UserStats");
        user.serverComponent = server;
        // The three avatar pictures are blank 64 × 64 textures.
        user.AvatarPics = new[] { Avatar("Avatar0"), Avatar("Avatar1"), Avatar("Avatar2") };
        // The avatar button sits at the top right, and its quad and mud label are its children, so
        // they move with it.
        user.avatarButtonIngame = Item("AvatarButton", new Vector3(7.5f, 4f, 0f));
        user.ingameAvatarQuad = Make<MeshRenderer>("Avatar", user.avatarButtonIngame.transform);
        user.ingameMudLabel = Make<TextMesh>("Mud", user.avatarButtonIngame.transform);

        // The tab group at z = -2 parents the three tab selectors and all four content panels.
        user.TabGrp = Make("Tab");
        user.TabGrp.transform.position = new Vector3(0f, 0f, -2f);
        Transform tab = user.TabGrp.transform;
        user.profileTabSelect = Item("ProfileTab", new Vector3(-3f, 4f, -2f), tab);
        user.statsTabSelect = Item("StatsTab", new Vector3(0f, 4f, -2f), tab);
        user.exitTabSelect = Item("ExitTab", new Vector3(3f, 4f, -2f), tab);

        user.profileContent = Make("Profile", tab);
        user.profileAvatarQuad = Make<MeshRenderer>("Avatar", user.profileContent.transform);
        user.profileNameLabel = Make<TextMesh>("Name", user.profileContent.transform);
        user.loginButton = Item("Login", new Vector3(-2f, -2f, -2f), user.profileContent.transform);
        user.logOutButton = Item("Logout", new Vector3(0f, -2f, -2f), user.profileContent.transform);
        user.createProfileButton = Item("Create", new Vector3(2f, -2f, -2f), user.profileContent.transform);

        user.statsContent = Make("Stats", tab);
        user.profileMudLabel = Make<TextMesh>("Mud", user.statsContent.transform);
        user.profileMemberSince = Make<TextMesh>("MemberSince", user.statsContent.transform);
        user.profileLevelsCreated = Make<TextMesh>("Created", user.statsContent.transform);
        user.profileLevelsSolved = Make<TextMesh>("Solved", user.statsContent.transform);
        user.profileXp = Make<TextMesh>("Xp", user.statsContent.transform);

        user.loginContent = Make("LoginForm", tab);
        user.loginChancelButton = Item("LoginCancel", new Vector3(-2f, -3f, -2f), user.loginContent.transform);
        user.loginAcceptButton = Item("LoginAccept", new Vector3(2f, -3f, -2f), user.loginContent.transform);

        user.createContent = Make("CreateForm", tab);
        user.createProfileAvatarQuad = Make<MeshRenderer>("Avatar", user.createContent.transform);
        user.avatarLeft = Item("AvatarLeft", new Vector3(-2f, 1f, -2f), user.createContent.transform);
        user.avatarRight = Item("AvatarRight", new Vector3(2f, 1f, -2f), user.createContent.transform);
        user.profileChancelButton = Item("CreateCancel", new Vector3(-2f, -3f, -2f), user.createContent.transform);
        user.profileAcceptButton = Item("CreateAccept", new Vector3(2f, -3f, -2f), user.createContent.transform);
        // All four panels and the tab group start inactive. Because the panels are children of
        // TabGrp, a panel stays hidden until TabGrp is active as well.
        foreach (GameObject content in new[] { user.profileContent, user.statsContent, user.loginContent, user.createContent, user.TabGrp })
            content.SetActive(false);

        // The OK overlay is the frontmost layer at z = -3 and starts inactive.
        user.okOverlayBox = Make<OkOverlayBox>("OkOverlay");
        user.okOverlayBox.transform.position = new Vector3(0f, 0f, -3f);
        user.okOverlayBox.infoText = MeshText("Text", user.okOverlayBox.transform, 1f);
        user.overlayOkButton = Item("OverlayOk", new Vector3(0f, -2f, -3f), user.okOverlayBox.transform);
        user.okOverlayBox.gameObject.SetActive(false);

        // The master links the world and the account parts and owns three corner buttons: exit at
        // the top left, builder at the bottom left and help at the bottom right.
        OpenWorldMaster master = Make<OpenWorldMaster>("OpenWorldMaster");
        master._openWorld = world;
        master._userStats = user;
        master.b_Exit = Item("ExitButton", new Vector3(-7.5f, 4f, 0f));
        master.b_Builder = Item("Builder", new Vector3(-7.5f, -4f, 0f));
        master.b_HelpOverlay = Item("Help", new Vector3(7.5f, -4f, 0f));
    }

    /// <summary>An avatar picture: a blank placeholder.</summary>
    static Texture2D Avatar(string name)
    {
        // A new Texture2D of this size has Unity's default contents, with a name only for lookup.
        return new Texture2D(64, 64) { name = name };
    }
}
