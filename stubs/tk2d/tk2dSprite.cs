// Stand-in for 2D Toolkit's sprites, text mesh and camera (tk2dBaseSprite, tk2dSprite,
// tk2dSpriteDefinition, tk2dTextMesh, tk2dCamera). Not rebuilt as a renderer: a sprite keeps the name
// of the sprite it shows and its sorting order; a text mesh keeps its text and colour.
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>One sprite of a sprite collection; here only its name.</summary>
public class tk2dSpriteDefinition
{
    public string name;
}

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] string spriteName = "";
    [SerializeField] int sortingOrder;

    public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = spriteName }; } }

    public int SortingOrder
    {
        get { return sortingOrder; }
        set { sortingOrder = value; }
    }

    /// <summary>Shows the sprite of that name from the sprite's collection.</summary>
    public void SetSprite(string name)
    {
        spriteName = name ?? "";
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dTextMesh : MonoBehaviour, IShowsText
{
    [SerializeField] string textValue = "";
    [SerializeField] Color colorValue = Color.white;

    public string text
    {
        get { return textValue; }
        set { textValue = value ?? ""; }
    }

    public Color color
    {
        get { return colorValue; }
        set { colorValue = value; }
    }

    public string ShownText { get { return textValue; } }
}

/// <summary>2D Toolkit's pixel-perfect camera; the game only switches its object on and off.</summary>
public class tk2dCamera : MonoBehaviour
{
}
