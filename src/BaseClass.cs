using UnityEngine;

/// <summary>
/// Base for the game's components: cached transform and game object, the world event hub, and
/// registration with it so that the OnStart_, CanStart_, OnValue_ and OnMessage_ methods answer
/// while the component is enabled.
/// </summary>
public class BaseClass : MonoBehaviour
{
    protected Transform m_Transform;
    private GameObject m_CachedGameObject;
    private WorldEventHandler m_WorldEventHandler;

    /// <summary>
    /// The transform that others move and measure; subclasses may answer with another part of
    /// their body (a dead creature's spine, a cart's axis).
    /// </summary>
    public virtual Transform CachedTransform
    {
        get
        {
            return RawCachedTransform;
        }
    }

    /// <summary>
    /// Always the component's own transform, whatever CachedTransform answers.
    /// </summary>
    public Transform RawCachedTransform
    {
        get
        {
            if (m_Transform == null)
            {
                m_Transform = transform;
            }
            return m_Transform;
        }
    }

    public GameObject CachedGameObject
    {
        get
        {
            if (m_CachedGameObject == null)
            {
                m_CachedGameObject = gameObject;
            }
            return m_CachedGameObject;
        }
    }

    /// <summary>
    /// The scene's one hub: its static Instance once it has awoken, else found in the scene.
    /// </summary>
    public WorldEventHandler WorldEventHandler
    {
        get
        {
            if (m_WorldEventHandler == null)
            {
                m_WorldEventHandler = WorldEventHandler.Instance;
                if (m_WorldEventHandler == null)
                {
                    m_WorldEventHandler = FindObjectOfType<WorldEventHandler>();
                }
            }
            return m_WorldEventHandler;
        }
    }

    protected virtual void Start()
    {
    }

    /// <summary>
    /// Registers with the hub, so its events reach this component's methods while it is enabled.
    /// </summary>
    protected virtual void OnEnable()
    {
        if (WorldEventHandler != null)
        {
            WorldEventHandler.Register(this);
        }
    }

    protected virtual void OnDisable()
    {
        if (WorldEventHandler != null)
        {
            WorldEventHandler.Unregister(this);
        }
    }
}
