using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Builds a stage saved in the level editor's XML format (LevelEditorContainer) into the play
/// scene: one prefab per saved block, at its grid position and rotation. GameStateHandlerV02 calls
/// it in Start, before the map is woken with TriggerAwake, so the map finds the built entities.
/// </summary>
public class ReconstructSavedStage : MonoBehaviour
{
    // One prefab per entity type; the first with a matching entityId is used.
    public GameEntity[] possibleEntities;
    // Optional parent for the built entities.
    public Transform stageParent;

    /// <summary>
    /// An uploaded stage chosen in the online world: its XML came with the level list.
    /// </summary>
    public void ReconstructDownloadedXml()
    {
        WorldInfo info = StaticGameVar.GetCurrentWorldInfo();
        if (string.IsNullOrEmpty(info.level))
        {
            Debug.LogWarning("No downloaded stage to build");
            return;
        }
        ReconstructXml(info.level);
    }

    /// <summary>
    /// The stage the level editor handed over before its test play.
    /// </summary>
    public void ReconstructLocalContainer()
    {
        Reconstruct(StaticGameVar.GetLastContainer());
    }

    public void ReconstructXml(string _xml)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(LevelEditorContainer));
        using (StringReader reader = new StringReader(_xml))
        {
            Reconstruct(serializer.Deserialize(reader) as LevelEditorContainer);
        }
    }

    public List<GameEntity> Reconstruct(LevelEditorContainer _container)
    {
        List<GameEntity> built = new List<GameEntity>();
        if (_container == null)
        {
            Debug.LogWarning("No stage container to build");
            return built;
        }
        BuildBlocks(_container.Blocks, built);
        BuildBlocks(_container.Items, built);
        Debug.Log("Stage built with " + built.Count + " entities");
        return built;
    }

    void BuildBlocks(List<LevelEditorBlock> _blocks, List<GameEntity> _built)
    {
        if (_blocks == null)
        {
            return;
        }
        foreach (LevelEditorBlock block in _blocks)
        {
            GameEntity prefab = GetAssetOfType(block.entityType);
            // Unlike XmlSaver.Reconstruct, an unknown type skips only its own block.
            if (prefab == null)
            {
                Debug.LogWarning("No prefab for entity " + block.entityType);
                continue;
            }
            Vector3 pos = new Vector3(block.x, block.y, block.z);
            Quaternion rot = Quaternion.Euler(new Vector3(block.rX, block.rY, block.rZ));
            _built.Add(Instantiate(prefab, pos, rot, stageParent));
        }
    }

    GameEntity GetAssetOfType(map.FieldNode.entityIds _entityType)
    {
        foreach (GameEntity entity in possibleEntities)
        {
            if (entity != null && entity.entityId == _entityType)
            {
                return entity;
            }
        }
        return null;
    }
}
