/*
 * Records every GameEntity in the scene as a block with its entity id, position and Euler
 * rotation. The blocks are either written to createdStage.xml under the persistent data path or
 * returned to the caller. Reconstruct reverses this: it removes the current entities and
 * instantiates a matching prefab from possibleEntities for each block. Start must run before
 * SaveBlocksLocal or GetLocalySavedLevel, since it sets the path they use.
 */
using System.Collections.Generic;
using TimeExceptionSystem.ObjectPooling;
using UnityEngine;
using static map;
using System.Xml.Serialization;
using System.IO;
using UnityEngine.Video;

public class XmlSaver : MonoBehaviour
{
    private string filePath;
    private string downloadedFilePath;

    public GameEntity[] possibleEntities;

    void Start()
    {
        filePath = Application.persistentDataPath + "/createdStage.xml";
        
    }
    public void SaveBlocksLocal()
    {
        // Unity's FindObjectsOfType skips inactive objects by default, so disabled entities are
        // not saved.
        GameEntity[] entities = FindObjectsOfType<GameEntity>();

        LevelEditorContainer cont = new LevelEditorContainer();
        cont.Blocks = new List<LevelEditorBlock>();

        foreach (GameEntity entity in entities)
        {

            LevelEditorBlock block = new LevelEditorBlock();
            block.entityType = entity.entityId;

           //Position
            block.x = entity.xPos();
            block.y = entity.yPos();
            block.z = entity.zPos();

            //rotation
            block.rX = entity.xRot();
            block.rY = entity.yRot();
            block.rZ = entity.zRot();
            Debug.Log("saved" + block.rY);
            cont.Blocks.Add(block);
        }

        cont.Save(filePath);
    }

    /// <summary>
    /// Builds the same block list as SaveBlocksLocal, without logging or writing a file, so the
    /// caller decides what to do with it.
    /// </summary>
    public LevelEditorContainer CreateNewContainer()
    {
        GameEntity[] entities = FindObjectsOfType<GameEntity>();

        LevelEditorContainer cont = new LevelEditorContainer();
        cont.Blocks = new List<LevelEditorBlock>();

        foreach (GameEntity entity in entities)
        {

            LevelEditorBlock block = new LevelEditorBlock();
            block.entityType = entity.entityId;

            //Position
            block.x = entity.xPos();
            block.y = entity.yPos();
            block.z = entity.zPos();

            //rotation
            block.rX = entity.xRot();
            block.rY = entity.yRot();
            block.rZ = entity.zRot();
            cont.Blocks.Add(block);
        }
        return cont;
    }

    public void Reconstruct(LevelEditorContainer container)
    {
        // Destroy takes effect at the end of the frame, so the old entities still exist while the
        // new ones are created below.
        GameEntity[] entities = FindObjectsOfType<GameEntity>();

        foreach (GameEntity item in entities)
        {
            Destroy(item.gameObject);
        }

        for (int i = 0; i < container.Blocks.Count; i++)
        {
            LevelEditorBlock block = container.Blocks[i];

            Vector3 newPos = new Vector3(block.x, block.y, block.z);
            // The stored Euler angles are turned back into a rotation, so rY = 90 faces the object
            // 90 degrees about Y.
            Quaternion newRot = Quaternion.Euler(new Vector3(block.rX, block.rY, block.rZ));

            Instantiate(GetAssetOfType(block.entityType), newPos, newRot);
        }
    }

    /// <summary>
    /// Returns the first prefab whose entityId matches, so a duplicate id later in possibleEntities
    /// is never used. Returns null when no prefab matches.
    /// </summary>
    GameEntity GetAssetOfType(FieldNode.entityIds _entityType)
    {
        for (int i = 0; i < possibleEntities.Length; i++)
        {
            if (possibleEntities[i].entityId == _entityType)
            {
                return possibleEntities[i];
            }
        }

        return null;
    }

    public string GetLocalySavedLevel()
    {
        // Returns the whole saved XML as one string. If no save exists yet, the StreamReader
        // constructor throws.
        StreamReader read = new StreamReader(filePath);
        string data = read.ReadToEnd();
        read.Close();

        return data;
    }
}
