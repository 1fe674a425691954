// Stand-in for 2D Toolkit's UI (tk2dUIItem, tk2dUIToggleButton, tk2dUIToggleButtonGroup,
// tk2dUIScrollableArea, tk2dButton). A tk2dUIItem takes the mouse through its collider: the main
// camera's ray through the mouse position finds the collider under the pointer once a frame (a
// disabled collider takes no input); a press on the item fires OnDown, the release over it OnUp and
// OnClick, and the pointer entering and leaving fires OnHoverOver and OnHoverOut. Beside the events, an
// item sends the named messages to its message target (sendMessageTarget), as a scene wires buttons to
// scripts. The player's `click` presses an item the same way (IClickable).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;

public class tk2dUIItem : MonoBehaviour, IClickable
{
    public event Action OnDown;
    public event Action OnUp;
    public event Action OnClick;
    public event Action OnHoverOver;
    public event Action OnHoverOut;
    public event Action<tk2dUIItem> OnClickUIItem;

    // The message target: on a press, release over the item, click and any release, the object gets the
    // message of that name (none when empty), with this item as its argument.
    public GameObject sendMessageTarget;
    public string SendMessageOnDownMethodName = "";
    public string SendMessageOnUpMethodName = "";
    public string SendMessageOnClickMethodName = "";
    public string SendMessageOnReleaseMethodName = "";

    bool isPressed, isHovered;

    /// <summary>Fires the events of a press and release over the item, whatever its collider.</summary>
    public void SimulateClick()
    {
        Down();
        Release(true);
    }

    /// <summary>The player's click: a press as the mouse would do it, so an item without input is left alone.</summary>
    public void Click()
    {
        Collider c = GetComponent<Collider>();
        if (!isActiveAndEnabled || (c != null && !c.enabled))
        {
            Debug.Log("[tk2d] " + name + " takes no input now");
            return;
        }
        SimulateClick();
    }

    void Down()
    {
        isPressed = true;
        if (OnDown != null) OnDown();
        Send(SendMessageOnDownMethodName);
    }

    void Send(string methodName)
    {
        if (sendMessageTarget != null && !string.IsNullOrEmpty(methodName)) sendMessageTarget.SendMessage(methodName, this, SendMessageOptions.RequireReceiver);
    }

    void Release(bool over)
    {
        if (!isPressed) return;
        isPressed = false;
        if (over)
        {
            if (OnUp != null) OnUp();
            Send(SendMessageOnUpMethodName);
            if (OnClick != null) OnClick();
            if (OnClickUIItem != null) OnClickUIItem(this);
            Send(SendMessageOnClickMethodName);
        }
        Send(SendMessageOnReleaseMethodName);
    }

    void Update()
    {
        bool over = PointerTarget() == gameObject;
        if (over != isHovered)
        {
            isHovered = over;
            Action hover = over ? OnHoverOver : OnHoverOut;
            if (hover != null) hover();
        }
        if (Input.GetMouseButtonDown(0) && over) Down();
        else if (Input.GetMouseButtonUp(0)) Release(over);
    }

    void OnDisable()
    {
        isPressed = false;
        isHovered = false;
    }

    static int pointerFrame = -1;
    static GameObject pointerTarget;

    /// <summary>The object whose collider is under the mouse this frame, as the UI camera sees it.</summary>
    static GameObject PointerTarget()
    {
        if (pointerFrame == Time.frameCount) return pointerTarget;
        pointerFrame = Time.frameCount;
        pointerTarget = null;
        Camera cam = Camera.main;
        RaycastHit hit;
        if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit)) pointerTarget = hit.collider.gameObject;
        return pointerTarget;
    }
}

public class tk2dUIToggleButton : MonoBehaviour
{
    public tk2dUIItem uiItem;
    [SerializeField] bool isOn;
    internal tk2dUIToggleButtonGroup group;

    public event Action<tk2dUIToggleButton> OnToggle;

    /// <summary>Setting a new state fires OnToggle.</summary>
    public bool IsOn
    {
        get { return isOn; }
        set
        {
            if (isOn == value) return;
            isOn = value;
            if (OnToggle != null) OnToggle(this);
        }
    }

    void Awake()
    {
        if (uiItem == null) uiItem = GetComponent<tk2dUIItem>() ?? gameObject.AddComponent<tk2dUIItem>();
    }

    void OnEnable() { uiItem.OnClick += Pressed; }
    void OnDisable() { if (uiItem) uiItem.OnClick -= Pressed; }

    /// <summary>Alone it flips; in a group it becomes the group's selection.</summary>
    void Pressed()
    {
        if (group != null) group.Select(this);
        else IsOn = !IsOn;
    }
}

/// <summary>Radio buttons: exactly the selected toggle button of the group is on.</summary>
public class tk2dUIToggleButtonGroup : MonoBehaviour
{
    [SerializeField] tk2dUIToggleButton[] toggleBtns = new tk2dUIToggleButton[0];
    [SerializeField] int selectedIndex;

    public tk2dUIToggleButton[] ToggleBtns { get { return toggleBtns; } }

    void Awake() { Setup(); }

    /// <summary>Replaces the group's buttons and applies the selection to them.</summary>
    public void AddNewToggleButtons(tk2dUIToggleButton[] newToggleBtns)
    {
        foreach (tk2dUIToggleButton b in toggleBtns) if (b != null && b.group == this) b.group = null;
        toggleBtns = newToggleBtns ?? new tk2dUIToggleButton[0];
        Setup();
    }

    void Setup()
    {
        foreach (tk2dUIToggleButton b in toggleBtns) if (b != null) b.group = this;
        if (selectedIndex >= 0 && selectedIndex < toggleBtns.Length) Select(toggleBtns[selectedIndex]);
    }

    internal void Select(tk2dUIToggleButton selected)
    {
        selectedIndex = Array.IndexOf(toggleBtns, selected);
        foreach (tk2dUIToggleButton b in toggleBtns.Where(b => b != null && b != selected)) b.IsOn = false;
        if (selected != null) selected.IsOn = true;
    }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
    /// <summary>Length of the scrolled content, in world units.</summary>
    public float ContentLength { get; set; }
}

/// <summary>2D Toolkit's older sprite button; the game only holds a reference to one.</summary>
public class tk2dButton : MonoBehaviour
{
}
