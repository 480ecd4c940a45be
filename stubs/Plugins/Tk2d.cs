// Plain stand-in for 2D Toolkit (tk2d): sprites keep their sprite name, colour, scale and sorting order;
// UI items and toggle buttons keep their state and fire their events when the host clicks them.
using System;
using UnityEngine;
using UnityEngine.Events;

public class tk2dSpriteDefinition
{
    public string name;
}

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    public int SortingOrder;
    public string spriteName = "";
    public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = spriteName }; } }
    public void SetSprite(string name) { spriteName = name; }
}

public class tk2dSprite : tk2dBaseSprite { }
public class tk2dClippedSprite : tk2dBaseSprite { public Rect ClipRect = new Rect(0, 0, 1, 1); }

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnClick;
    public event Action<tk2dUIItem> OnClickUIItem;
    public event Action<tk2dUIItem> OnReleaseUIItem;
    /// <summary>The handler the prefab sends this item to, by name, as the item's message target would.</summary>
    public UnityEvent<tk2dUIItem> sendMessageOnClick = new UnityEvent<tk2dUIItem>();

    /// <summary>What a click on the item does: its events fire, then its message is sent.</summary>
    public virtual void Click()
    {
        if (OnClick != null) OnClick();
        if (OnClickUIItem != null) OnClickUIItem(this);
        if (OnReleaseUIItem != null) OnReleaseUIItem(this);
        sendMessageOnClick.Invoke(this);
    }
}

public class tk2dUIToggleButton : tk2dUIItem
{
    public event Action<tk2dUIToggleButton> OnToggle;
    public UnityEvent<tk2dUIToggleButton> sendMessageOnToggle = new UnityEvent<tk2dUIToggleButton>();
    bool on;
    public bool IsOn
    {
        get { return on; }
        set
        {
            if (on == value) return;
            on = value;
            if (OnToggle != null) OnToggle(this);
            sendMessageOnToggle.Invoke(this);
        }
    }
    public override void Click() { IsOn = !IsOn; base.Click(); }
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public string CurrentClip;
    public bool Playing { get { return CurrentClip != null; } }
    public void Play(string clip) { CurrentClip = clip; }
    public void Play() { CurrentClip = CurrentClip ?? ""; }
    public void Stop() { CurrentClip = null; }
}

public class tk2dCamera : MonoBehaviour
{
    public float ZoomFactor = 1;
}

public class tk2dUIManager : MonoBehaviour
{
    static tk2dUIManager instance;
    public static tk2dUIManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }
}
