using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The blowing one's air. From the tile above it a stream rises up to the first block, blowing one
/// or flying one overhead (map.GetCieling); its tiles are marked in the map, so heroes hover and
/// path through them, and each gets an AirStream piece, so a click on the air walks into it. A
/// creature or two stacked heroes in the column choke the stream (map.BlowinIsBlocked), and a dead
/// blowing one (its tile freed) blows nothing. map calls TriggerStart; every entity that changes
/// tile calls StateChanged, and so does the blowing one's own StateChanged message.
/// </summary>
public class Blowing : MonoBehaviour
{
    public AirStream airStreamPart;

    map tileMap;
    LazyOne lazy;
    // Tile at start. It tags the air this blowing wrote, so the air of another blowing is left
    // alone when this stream is cleared.
    Vector3 idPos;
    List<Vector3> stream = new List<Vector3>();
    List<AirStream> parts = new List<AirStream>();

    /// <summary>
    /// Runs after the creatures' TriggerAwake, so the blowing one's tile is already in the map, and
    /// before map has made its walk boxes, which it refreshes itself once they exist.
    /// </summary>
    public void TriggerStart()
    {
        tileMap = FindObjectOfType<map>();
        lazy = GetComponent<LazyOne>();
        idPos = GetTilePos();
        stream = new List<Vector3>();
        WriteStream();
        ShowParts();
    }

    /// <summary>
    /// Forgets the stream written before (its air is gone: a new field, or cleared by an undo) and
    /// writes it anew from the current tile.
    /// </summary>
    public void ResetStream()
    {
        stream = new List<Vector3>();
        StateChanged();
        ShowParts();
    }

    public void StateChanged()
    {
        if (WriteStream())
        {
            tileMap.RefreshWalkBoxes();
        }
    }

    /// <summary>
    /// Writes the stream of the current tile into the map; false when it is as it was.
    /// </summary>
    bool WriteStream()
    {
        // Nothing to write into before map has woken this blowing.
        if (tileMap == null)
        {
            return false;
        }
        Vector3 pos = GetTilePos();
        List<Vector3> newStream = new List<Vector3>();
        if (tileMap.OnBlowing(pos) && !tileMap.BlowinIsBlocked(pos))
        {
            newStream = tileMap.GetAirstream(pos + Vector3.up, tileMap.GetCieling(pos));
        }
        if (SameAs(newStream))
        {
            return false;
        }

        List<Vector3> mine = stream.FindAll(p => tileMap.InAir(p) && tileMap.GetBlowingIdPos(p) == idPos);
        tileMap.WriteAirStreamValue(mine, false);
        foreach (Vector3 p in newStream)
        {
            tileMap.SetAir(p, true, idPos);
        }
        // The walk graph of both columns changes: heroes hover, fly up and drop out of the air.
        if (stream.Count > 0)
        {
            tileMap.RefreshConnectVertical(stream[0]);
        }
        if (newStream.Count > 0)
        {
            tileMap.RefreshConnectVertical(newStream[0]);
        }
        stream = newStream;
        ShowParts();
        return true;
    }

    bool SameAs(List<Vector3> _other)
    {
        if (_other.Count != stream.Count)
        {
            return false;
        }
        for (int i = 0; i < stream.Count; i++)
        {
            if (_other[i] != stream[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// One pooled AirStream piece per stream tile; the pool only grows.
    /// </summary>
    void ShowParts()
    {
        if (airStreamPart == null)
        {
            return;
        }
        while (parts.Count < stream.Count)
        {
            parts.Add(Instantiate(airStreamPart));
        }
        for (int i = 0; i < parts.Count; i++)
        {
            parts[i].gameObject.SetActive(i < stream.Count);
            if (i < stream.Count)
            {
                parts[i].transform.position = stream[i];
            }
        }
    }

    // A blowing one that walks keeps its tile in LazyOne; a fixed one sits on its truncated position.
    Vector3 GetTilePos()
    {
        if (lazy)
        {
            return lazy.GetCurrentTilePos();
        }
        return new Vector3((int)transform.position.x, (int)transform.position.y, (int)transform.position.z);
    }
}
