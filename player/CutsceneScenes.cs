// The cutscenes that LevelList.json names: Intro, a timeline before the story's first stage, and
// Outro, a video after its last. Each holds its door, its player with a blank placeholder of a few
// seconds, and the scene it loads after.
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.StandIn;
using UnityEngine.Video;

public static partial class Scenes
{
    static void Intro()
    {
        Camera("Main Camera");
        CutsceneTimelineManager cutscene = Make<CutsceneTimelineManager>("CutsceneManager");
        cutscene._door = Door(Make("Canvas").transform);
        cutscene._director = Make<PlayableDirector>("Timeline");
        cutscene._director.playableAsset = MediaAssets.Timeline("IntroTimeline", 4);
        cutscene.levelToLoadAfterCutscene = "Hill_01";
    }

    static void Outro()
    {
        Camera("Main Camera");
        DoorBlende door = Door(Make("Canvas").transform);
        CutsceneVideo cutscene = Make<CutsceneVideo>("CutsceneVideo");
        cutscene.door = door;
        cutscene.player = Make<VideoPlayer>("Video");
        cutscene.player.clip = MediaAssets.Video("OutroVideo", 4);
        cutscene.levelToLoadAfter = "WorldMap_02";
    }
}
