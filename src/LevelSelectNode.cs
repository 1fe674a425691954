/*
 * A single node on the level-select map. It holds its level name, index and optional start
 * cutscene, shows a number label, and picks a sprite from its locked, not-finished or cleared
 * state. Neighbour links let a cleared node unlock the nodes after it, and are drawn as editor
 * gizmos. LevelSelectManager fills in name, index and cutscene and reads them back to decide which
 * scene to load.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelSelectNode : MonoBehaviour {
    public enum State { locked, NotFinished, cleared }
    public enum World { Hill }

    public State levelState;
    public World world;
    public int levelNumber = 0;
    public LevelSelectNode[] nextNeigbours;
    public tk2dTextMesh numberField;
    public tk2dSprite sprite;
    List<LineRenderer> connections;
    public Material lineRendererMat;
    public Animation animated;

    /// <summary>
    /// Subtracted only in SetLevelToLoad and GetLevelText, so levelNumber 5 is shown as "3".
    /// </summary>
    int levelsStartIndex = 2;

    string levelName;
    string startCutscene;


    void Awake () {

    }


    // Use this for initialization
    void Start () {       
	}

    void CreateLineRenderer () {
        foreach (LevelSelectNode node in nextNeigbours)
        {
            GameObject go = new GameObject();
            LineRenderer lr = go.AddComponent<LineRenderer>();
            go.gameObject.transform.parent = transform;
            connections.Add(lr);
            lr.SetVertexCount(2);
            lr.SetPosition(0, transform.position);
            lr.SetPosition(1, node.transform.position);
            lr.SetWidth(.5f, .5f);
            lr.material = lineRendererMat;           
        }
    }

    /// <summary>
    /// Going through here refreshes the sprite; writing the public levelState field directly leaves
    /// the old sprite showing.
    /// </summary>
    public void SetState (State _state) {
        levelState = _state;
        UpdateState();
    }

    public void SetStateOfNeighbours (State _state) {
        foreach (LevelSelectNode node in nextNeigbours)
        {
            node.SetState(_state);
        }
    }

    /// <summary>
    /// Acts only when this node is cleared, and raises only locked neighbours to NotFinished,
    /// leaving cleared ones as they are.
    /// </summary>
    public void FreeLockedNeigboursWhenCleared () {
        if (levelState == State.cleared)
        {
            foreach (LevelSelectNode node in nextNeigbours)
            {
                if(node.levelState == State.locked) {
                    node.SetState(State.NotFinished);
                }
            }
        }
    }

	public void SetLevelToLoad(int _levelNumber) {
		levelNumber = _levelNumber;
        numberField.text = "" + (levelNumber - levelsStartIndex);
	}

    /// <summary>
    /// Unlike SetLevelToLoad, shows the raw index with no start offset: index 0 shows "0".
    /// </summary>
    public void SetLevelName (string _levelName, int _levelIndex) {
        levelName = _levelName;
        numberField.text = _levelIndex + "";
        levelNumber = _levelIndex;
    }

    /// <summary>
    /// The three states are exclusive, so exactly one sprite name is applied.
    /// </summary>
    void UpdateState () {
        if(levelState == State.cleared) {
             sprite.SetSprite("LevelSelectCleared");
        } if(levelState == State.locked) {
            sprite.SetSprite("LevelSelectLocked");
        } if (levelState == State.NotFinished) {
            sprite.SetSprite("LevelSelectNotFinished");
        }
    }

    public string GetName () {
        // World Hill with levelNumber 3 gives "Hill3".
        return world.ToString() + levelNumber;
    }

    public int GetLevelIndex () {
        return levelNumber;
    }
    public string GetLevelName () {
        return levelName;
    }

    public string GetStartCutscene () {
        return startCutscene;
    }


    public void SetWorld (World _world) {
        world = _world;
    }

    public void SetStartCutscene(string _name) {
        startCutscene = _name;
    }

    /// <summary>
    /// Draws a line to each neighbour in the editor scene view.
    /// </summary>
    void OnDrawGizmos () {
        foreach (LevelSelectNode node in nextNeigbours)
        {
            Gizmos.DrawLine(transform.position, node.transform.position);
        }
    }

    string GetLevelText () {
        return "" + (levelNumber - levelsStartIndex);
        
    }

   
}
