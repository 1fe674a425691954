/*
 * Tracks tube entities in the level editor's grid and links their cells into a neighbour graph.
 * Pressing Jump scans LevelEditor.field for the three tube ids and gives each tube node a new,
 * empty neighbour list. ConnectTube turns a part's open sides into grid cells and links the part's
 * cell to every tube cell it finds there. OnDrawGizmos draws each tube cell with its open sides
 * and neighbour links. All state lives in the FieldNode objects of LevelEditor.field, which this
 * class reads and changes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Factory : MonoBehaviour
{
    public LevelEditor _levelEditor; 
    
    // Start is called before the first frame update
    void Start()
    {
       
    }

    private void Update()
    {
        if (Input.GetButtonDown("Jump")){ 
            Debug.Log("connect");
            List<map.FieldNode> _startpoints = new List<map.FieldNode>();
            
            map.FieldNode[,,] _fieldArray = _levelEditor.field;
            
            // GetUpperBound returns the last valid index, not the length, so the loops below use
            // <=. On the editor's 20-cell axes this is 19.
            int lastX = _fieldArray.GetUpperBound(0);
            int lastY = _fieldArray.GetUpperBound(1);
            int lastZ = _fieldArray.GetUpperBound(2);

            for (int x = _fieldArray.GetLowerBound(0); x <= lastX; x++)
            {
                for (int y = _fieldArray.GetLowerBound(1); y <= lastY; y++)
                {
                    for (int z = _fieldArray.GetLowerBound(2); z <= lastZ; z++)
                    {
                        map.FieldNode currentNode= _fieldArray[x, y, z];
                        
                        // Only the three tube ids count. Other entities never enter the start list
                        // and keep their neighbour lists.
                        if (currentNode.entityId == map.FieldNode.entityIds.TubeCross || currentNode.entityId == map.FieldNode.entityIds.TubeHorizontal || currentNode.entityId == map.FieldNode.entityIds.TubeVertical)
                        {
                            _startpoints.Add(currentNode);
                        }
                    }
                }
            }
            
            foreach (map.FieldNode _node in _startpoints)
            {
                // Each tube node gets a new empty list, so any links made earlier are dropped.
                _node.neighbour = new List<map.FieldNode>();
            }
        }
    }

    private void OnDrawGizmos()
    {
        // The field is null until LevelEditor.InitField runs, for example while the scene is not
        // playing.
        if (_levelEditor.field == null ) return;
        
        map.FieldNode[,,] _fieldArray = _levelEditor.field;
        
        for (int x = 0; x < _fieldArray.GetLength(0); x++)
        {
            for (int y = 0; y < _fieldArray.GetLength(1); y++)
            {
                for (int z = 0; z < _fieldArray.GetLength(2); z++)
                {
                    if (_fieldArray[x, y, z].entityId == map.FieldNode.entityIds.TubeCross || _fieldArray[x, y, z].entityId == map.FieldNode.entityIds.TubeHorizontal || _fieldArray[x, y, z].entityId == map.FieldNode.entityIds.TubeVertical)
                    {
                        // A translucent red cube marks each tube cell.
                        Gizmos.color = new Color(1, 0.2f, 0.2f,0.2f);
                        Gizmos.DrawCube(new Vector3(x, y, z), new Vector3(1,1,1));
                        
                        Debug.Log(_fieldArray[x, y, z].neighbour.Count);

                        // Open sides are offsets from the cell centre. A cell at (2,0,3) with side
                        // (1,0,0) gets a sphere at (3,0,3).
                        foreach (Vector3 _side in _fieldArray[x,y,z].openSides)
                        {
                            Gizmos.DrawSphere(new Vector3(x,y,z) + _side, 0.2f);
                        }
                        
                        foreach (map.FieldNode _node in _fieldArray[x,y,z].neighbour)
                        {
                            Gizmos.color = Color.green;
                            // Lines run from this cell's integer position to each neighbour's
                            // pos().
                            Gizmos.DrawLine(new Vector3(x, y, z), _node.pos());
                            Debug.Log(new Vector3(x, y, z) + " to " + _node.pos());
                        }
                    }
                }
            }
        }
    }

    private void ConnectTube(factoryPart _part)
    {
        // get connection  positions in world space
        List<Vector3> connectionPositions = new List<Vector3>();
        // The casts truncate toward zero, so a position of (3.7, 0, -0.4) becomes (3, 0, 0).
        Vector3 tilePos = ToIntVector(_part.transform.position);
        
        // get open sides in world space and save them in list
        foreach (Vector3 _openSide in _part.openSides)
        {
            // Each open side offset added to the tile position gives the neighbouring cell that
            // side faces.
            connectionPositions.Add(_openSide + tilePos);
        }

        // test for every connectionPos if a factoryPart exists
        foreach (Vector3 _connectionPos in connectionPositions)
        {
            // Only cells holding a tube entity are linked. Other cells are skipped.
            if (FieldIsFactoryElement(((int) _connectionPos.x), ((int) _connectionPos.y), ((int) _connectionPos.z)))
            {
                ConnectFields(tilePos, _connectionPos);
            }
        }
    }

    private void ConnectFields(Vector3 fromPos, Vector3 toPos)
    {
        // The link goes one way. Only the node at fromPos gains toPos's node as a neighbour.
        _levelEditor.field[((int) fromPos.x),((int) fromPos.y),((int) fromPos.z)].AddNeighbour(_levelEditor.field[((int) toPos.x), ((int) toPos.y), ((int) toPos.z)]);
    }

    private bool FieldIsFactoryElement(int _x, int _y, int _z)
    {
        if (_levelEditor.field[_x,_y,_z].entityId == map.FieldNode.entityIds.TubeCross ||
            _levelEditor.field[_x,_y,_z].entityId == map.FieldNode.entityIds.TubeHorizontal ||
            _levelEditor.field[_x,_y,_z].entityId == map.FieldNode.entityIds.TubeVertical)
        {
            return true;
        }

        return false;
    }

    private Vector3 ToIntVector(Vector3 _input)
    {
        return new Vector3(((int)_input.x), ((int)_input.y), ((int)_input.z));
    }
}
