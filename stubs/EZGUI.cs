// Stand-in for the EZ GUI (AnBSoft) controls the scripts use: sprites, texts, buttons, toggles, a slider and scroll lists.
using UnityEngine;

public interface IUIObject { }

public interface IUIListObject : IUIObject { }

public delegate void EZValueChangedDelegate(IUIObject obj);

/// <summary>Base of the sprites: hidden state, tint colour and the camera that draws it.</summary>
public class SpriteRoot : MonoBehaviour
{
    public Camera renderCamera;
    [SerializeField] bool hidden;
    [SerializeField] Color color = Color.white;

    public Color Color { get { return color; } set { color = value; } }

    public void Hide(bool tf) { hidden = tf; }
    public bool IsHidden() { return hidden; }
}

public class AutoSpriteBase : SpriteRoot { }

/// <summary>An animated sprite; playing an animation starts it at its first frame.</summary>
public class PackedSprite : AutoSpriteBase
{
    public float width, height;
    [SerializeField] int curFrame;

    public int CurFrame { get { return curFrame; } }

    public void PlayAnim(int index) { curFrame = 0; }
    public void PlayAnim(string name) { curFrame = 0; }
    public void StopAnim() { }
    public void SetCurFrame(int index) { curFrame = index; }

    /// <summary>Sizes come from the sprite's data (width, height); there is no texture to measure.</summary>
    public void CalcSize() { }
}

/// <summary>A text label: its string, hidden state and colour.</summary>
public class SpriteText : MonoBehaviour
{
    public Camera renderCamera;
    [SerializeField] string text = "";
    [SerializeField] bool hidden;
    [SerializeField] Color color = Color.white;

    public string Text { get { return text; } set { text = value ?? ""; } }
    public Color Color { get { return color; } set { color = value; } }
    public Camera RenderCamera { get { return renderCamera; } set { renderCamera = value; } }

    public void SetColor(Color c) { color = c; }
    public void Hide(bool tf) { hidden = tf; }
    public bool IsHidden() { return hidden; }
}

/// <summary>Base of the controls: a user payload and the value-changed delegates a click runs.</summary>
public class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
    public object data;
    // The handler a scene binds to the control: the script's method called when it is pressed.
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = "";
    EZValueChangedDelegate changeDelegate;

    public object Data { get { return data; } set { data = value; } }

    public void AddValueChangedDelegate(EZValueChangedDelegate del) { changeDelegate += del; }

    /// <summary>Whether the control's bound handler or one of its value-changed delegates is the
    /// named method of that object.</summary>
    public bool Calls(object target, string method)
    {
        if (scriptWithMethodToInvoke == (Object)target && methodToInvoke == method) return true;
        if (changeDelegate == null) return false;
        foreach (System.Delegate d in changeDelegate.GetInvocationList())
            if (d.Target == target && d.Method.Name == method) return true;
        return false;
    }

    /// <summary>What a tap on the control does: nothing if it is hidden, inactive or cannot be
    /// pressed; otherwise the control reacts and then its delegates run with it. Returns whether
    /// the tap was taken.</summary>
    public bool Click()
    {
        if (IsHidden() || !enabled || !gameObject.active || !CanClick()) return false;
        OnClicked();
        if (changeDelegate != null) changeDelegate(this);
        if (scriptWithMethodToInvoke != null && methodToInvoke != "") scriptWithMethodToInvoke.gameObject.SendMessage(methodToInvoke, null, SendMessageOptions.DontRequireReceiver);
        return true;
    }

    protected virtual bool CanClick() { return true; }
    protected virtual void OnClicked() { }
}

public class UIButton : AutoSpriteControlBase
{
    public enum CONTROL_STATE { NORMAL, DISABLED }

    [SerializeField] CONTROL_STATE state = CONTROL_STATE.NORMAL;

    public void SetControlState(CONTROL_STATE s) { state = s; }

    protected override bool CanClick() { return state != CONTROL_STATE.DISABLED; }
}

/// <summary>A button cycling through named states ("On", "Off"); a tap moves to the next state
/// before the delegates run.</summary>
public class UIStateToggleBtn : AutoSpriteControlBase
{
    [SerializeField] string[] states = { "On", "Off" };
    [SerializeField] int curState;

    public string StateName { get { return states[curState]; } }

    public void SetToggleState(string stateName)
    {
        int i = System.Array.IndexOf(states, stateName);
        if (i >= 0) curState = i;
    }

    public void SetState(int s)
    {
        if (s >= 0 && s < states.Length) curState = s;
    }

    protected override void OnClicked() { curState = (curState + 1) % states.Length; }
}

/// <summary>A slider from 0 to 1; until a value is set it reads defaultValue.</summary>
public class UISlider : AutoSpriteControlBase
{
    public float defaultValue;
    [SerializeField] float value;
    [SerializeField] bool valueSet;

    public float Value
    {
        get { return valueSet ? value : defaultValue; }
        set { this.value = Mathf.Clamp01(value); valueSet = true; }
    }
}

public class UIListItem : UIButton, IUIListObject { }

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
    public object data;
}

/// <summary>A scroll list: its rows are children of the list's transform, in the order added.</summary>
public class UIScrollList : MonoBehaviour, IUIObject
{
    /// <summary>Makes a row from the prefab under the list and returns the row's list object
    /// (its UIListItem, else its UIListItemContainer).</summary>
    public IUIListObject CreateItem(GameObject prefab)
    {
        GameObject go = (GameObject)Instantiate(prefab);
        IUIListObject item = go.GetComponent<UIListItem>();
        if (item == null) item = go.GetComponent<UIListItemContainer>();
        if (item == null) { Debug.LogError("UIScrollList.CreateItem: " + prefab.name + " has no list item"); return null; }
        AddItem(item);
        return item;
    }

    public void AddItem(IUIListObject item)
    {
        Transform t = ((Component)item).transform;
        t.parent = transform;
        t.localPosition = Vector3.zero;
    }
}
