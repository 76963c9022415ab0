/*
 * The base for timed buffs. Awake normalizes the object's name and calls Init so each subclass can
 * set its type. Activate and Deactivate run a before-hook, add or remove the buff in the HUD, and
 * then run an after-hook. Update counts the duration down and asks BuffManager to deactivate the
 * buff when it runs out.
 */
using UnityEngine;

public class BuffBase : MonoBehaviour
{
    public float duration;
    protected BuffManager.EBuffType buffType;
    protected string textureName;
    protected string buffId;

    void Awake()
    {
        // Removes the "(Clone)" suffix that instantiation adds, so names derived from it match the
        // prefab; for example, "MagnetBuffObject(Clone)" becomes "MagnetBuffObject".
        gameObject.name = gameObject.name.Replace("(Clone)", string.Empty);
        textureName = name.Replace("Object", "Texture").Replace("Buff", "Texture");
        buffId = name;
        Init();
    }
    // Update is called once per frame
    void Update()
    {
        // A duration of zero or less is never counted down, so such a buff does not expire through
        // this timer.
        if (duration > 0)
        {
            duration -= Time.deltaTime;

            if (duration <= 0)
            {
                MonoSingleton<BuffManager>.Instance.DeactivateBuff(this);
            }
        }
    }

    /// <summary>
    /// Subclasses override the before-hook to act before the HUD change and the after-hook to act
    /// after it.
    /// </summary>
    public void Activate()
    {
        OnBuffActivation();
        DoActivate();
        OnBuffActivated();
    }

    public void Deactivate()
    {
        OnBuffDeactivation();
        DoDeactivate();
        OnBuffDeactivated();
    }

    void DoActivate()
    {
        MonoSingleton<HUDManager>.Instance.AddBuffToDisplay(this);
    }

    void DoDeactivate()
    {
        MonoSingleton<HUDManager>.Instance.RemoveBuffFromDisplay(this);
    }

    public Texture2D GetTexture()
    {
        return MonoSingleton<BuffManager>.Instance.GetBuffTexture(this);
    }
    
    public BuffManager.EBuffType GetBuffType()
    {
        return buffType;
    }

    public string GetBuffID()
    {
        // For example, "MagnetBuffObject" gives "MagnetBuff" here and "MagnetBuffTexture" from
        // GetTextureName.
        return name.Replace("Object", string.Empty);
    }

    public string GetTextureName()
    {
        return name.Replace("Object", "Texture");
    }

    protected virtual void Init()
    { }

    protected virtual void OnBuffActivation()
    { }

    protected virtual void OnBuffActivated()
    { }

    protected virtual void OnBuffDeactivation()
    { }

    protected virtual void OnBuffDeactivated()
    { }
}
