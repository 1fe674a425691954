using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Undo. Every hero and creature asks for a save when its state changes (TriggerUpcomingSave);
/// the save is taken once the whole level has come to rest, and only if something moved since the
/// last one. A save holds each entity's tile, each goodie's collected flag and a copy of the
/// field's ids and air (kept in map.savedFields). The Undo button puts the level back to the last
/// save, or, if nothing moved since then, to the one before (the air is then rebuilt by the
/// blowings from their restored tiles). Driven by map: TriggerAwake when the
/// level wakes, UpdateSaveManager at the end of each unpaused map update.
/// </summary>
public class SaveManager : MonoBehaviour
{
    class Save
    {
        public Vector3[] tiles;
        public bool[] collected;
        public map.FieldNode[,,] field;
    }

    map tileMap;
    InputManager inputManager;
    GameEntity[] movables;
    Goodie[] goodies;
    Blowing[] blowings;
    List<Save> saves = new List<Save>();
    bool saveUpcoming;
    bool undoUsed;

    /// <summary>
    /// map wakes again when a switch reveals objects; the saves from before would lack them, so the
    /// history starts anew. Whether undo was used stays known for the whole level.
    /// </summary>
    public void TriggerAwake()
    {
        tileMap = FindObjectOfType<map>();
        inputManager = FindObjectOfType<InputManager>();
        List<GameEntity> found = new List<GameEntity>();
        foreach (GameEntity e in FindObjectsOfType<GameEntity>())
        {
            if (e.GetComponent<MainChar>() || e.GetComponent<LazyOne>() || e.GetComponent<DeadOne>() || e.GetComponent<LyingOne>() || e.GetComponent<FlyingOne>() || e.GetComponent<ColdOne>())
            {
                found.Add(e);
            }
        }
        movables = found.ToArray();
        goodies = FindObjectsOfType<Goodie>();
        blowings = FindObjectsOfType<Blowing>();
        saves = new List<Save>();
        tileMap.savedFields.Clear();
        // The first save is the level at rest before the first move.
        saveUpcoming = true;
    }

    public void TriggerUpcomingSave()
    {
        saveUpcoming = true;
    }

    public void UpdateSaveManager()
    {
        if (inputManager != null && inputManager.GetButtonDown("Undo"))
        {
            Undo();
            return;
        }
        if (saveUpcoming && IsAtRest())
        {
            saveUpcoming = false;
            Save now = TakeEntities();
            if (saves.Count == 0 || !SameEntities(now, saves[saves.Count - 1]))
            {
                now.field = CopyField();
                saves.Add(now);
                tileMap.savedFields.Add(now.field);
            }
        }
    }

    public bool GetUndoUsed()
    {
        return undoUsed;
    }

    public void Undo()
    {
        if (saves.Count == 0)
        {
            return;
        }
        if (SameEntities(TakeEntities(), saves[saves.Count - 1]))
        {
            if (saves.Count < 2)
            {
                return;
            }
            saves.RemoveAt(saves.Count - 1);
            tileMap.savedFields.RemoveAt(tileMap.savedFields.Count - 1);
        }
        Restore(saves[saves.Count - 1]);
        undoUsed = true;
        saveUpcoming = false;
        AudioController.Play("click");
    }

    /// <summary>
    /// Heroes idle or dead, creatures idle, blocked or dead: nothing walks, falls, talks or beams.
    /// </summary>
    bool IsAtRest()
    {
        foreach (GameEntity e in movables)
        {
            MainChar m = e.GetComponent<MainChar>();
            if (m && m.state != MainChar.States.idle && m.state != MainChar.States.dead) return false;
            LazyOne l = e.GetComponent<LazyOne>();
            if (l && l.state != LazyOne.States.idle && l.state != LazyOne.States.blockedAbove && l.state != LazyOne.States.dead) return false;
            DeadOne d = e.GetComponent<DeadOne>();
            if (d && d.state != DeadOne.States.idle && d.state != DeadOne.States.dead) return false;
            LyingOne ly = e.GetComponent<LyingOne>();
            if (ly && ly.state != LyingOne.States.idle && ly.state != LyingOne.States.dead) return false;
            FlyingOne f = e.GetComponent<FlyingOne>();
            if (f && f.state != FlyingOne.States.idle) return false;
            ColdOne c = e.GetComponent<ColdOne>();
            if (c && c.currentState != ColdOne.State.idle && c.currentState != ColdOne.State.dead) return false;
        }
        return true;
    }

    Save TakeEntities()
    {
        Save s = new Save();
        s.tiles = new Vector3[movables.Length];
        for (int i = 0; i < movables.Length; i++)
        {
            s.tiles[i] = movables[i].currentTilePos;
        }
        s.collected = new bool[goodies.Length];
        for (int i = 0; i < goodies.Length; i++)
        {
            s.collected[i] = !goodies[i].IsActive();
        }
        return s;
    }

    bool SameEntities(Save a, Save b)
    {
        for (int i = 0; i < a.tiles.Length; i++)
        {
            if (a.tiles[i] != b.tiles[i]) return false;
        }
        for (int i = 0; i < a.collected.Length; i++)
        {
            if (a.collected[i] != b.collected[i]) return false;
        }
        return true;
    }

    /// <summary>
    /// Only occupied or airy cells are copied; a null cell was free and without air.
    /// </summary>
    map.FieldNode[,,] CopyField()
    {
        map.FieldNode[,,] field = tileMap.field;
        map.FieldNode[,,] copy = new map.FieldNode[field.GetLength(0), field.GetLength(1), field.GetLength(2)];
        foreach (map.FieldNode f in field)
        {
            if (f.entityId != map.FieldNode.entityIds.Free || f.isAirstream)
            {
                map.FieldNode c = new map.FieldNode(f.entityId, f.isAirstream);
                c.blowingCreatedAirId = f.blowingCreatedAirId;
                c.x = f.x; c.y = f.y; c.z = f.z;
                copy[f.x, f.y, f.z] = c;
            }
        }
        return copy;
    }

    void Restore(Save s)
    {
        // A bubble still in flight would act on the restored level.
        foreach (SpeakBubble b in FindObjectsOfType<SpeakBubble>())
        {
            Destroy(b.gameObject);
        }

        // Ids go back into the existing nodes. Air is cleared: the blowings rebuild it below from
        // their restored tiles. The columns that changed are reconnected at the end.
        List<Vector3> changedColumns = new List<Vector3>();
        foreach (map.FieldNode f in tileMap.field)
        {
            map.FieldNode saved = s.field[f.x, f.y, f.z];
            map.FieldNode.entityIds id = saved != null ? saved.entityId : map.FieldNode.entityIds.Free;
            if (f.entityId != id || f.isAirstream)
            {
                f.entityId = id;
                f.isAirstream = false;
                Vector3 column = new Vector3(f.x, 0, f.z);
                if (!changedColumns.Contains(column)) changedColumns.Add(column);
            }
        }

        for (int i = 0; i < movables.Length; i++)
        {
            Beam(movables[i], s.tiles[i]);
        }
        for (int i = 0; i < goodies.Length; i++)
        {
            if (s.collected[i] && goodies[i].IsActive()) goodies[i].SetCollected();
            else if (!s.collected[i] && !goodies[i].IsActive()) goodies[i].ResetMe();
        }

        foreach (Blowing b in blowings)
        {
            b.ResetStream();
        }
        foreach (Vector3 column in changedColumns)
        {
            tileMap.RefreshConnectVertical(column);
        }
        tileMap.RefreshWalkBoxes();
    }

    /// <summary>
    /// BeamMe puts an entity on its tile in the idle state; the idle state shows a dead one again
    /// and turns its collider back on.
    /// </summary>
    void Beam(GameEntity e, Vector3 tile)
    {
        MainChar m = e.GetComponent<MainChar>();
        if (m)
        {
            m.BeamMe(tile);
            m.Reset();
            return;
        }
        LazyOne l = e.GetComponent<LazyOne>();
        if (l) { l.BeamMe(tile); return; }
        DeadOne d = e.GetComponent<DeadOne>();
        if (d) { d.BeamMe(tile); return; }
        LyingOne ly = e.GetComponent<LyingOne>();
        if (ly) { ly.BeamMe(tile); return; }
        FlyingOne f = e.GetComponent<FlyingOne>();
        if (f) { f.BeamMe(tile); return; }
        ColdOne c = e.GetComponent<ColdOne>();
        if (c) c.BeamMe(tile);
    }
}
