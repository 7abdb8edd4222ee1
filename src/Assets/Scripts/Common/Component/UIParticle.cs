/*
 * Lets a ParticleSystem's renderer take part in NGUI draw ordering as a UIBasicSprite widget. Its
 * material, shader and texture are read from the attached Renderer, and their setters do nothing.
 * Before each render, OnWillRenderObject copies the widget's draw call render queue onto the
 * renderer's material whenever the queue or the material has changed, so the particles sort among
 * the panel's other widgets.
 */
using System.Collections;
using UnityEngine;

[ RequireComponent( typeof( ParticleSystem ) ) ]
public class UIParticle : UIBasicSprite
{
    private Renderer    m_renderer;
    private Material    m_material;
    private Material    m_editMaterial;
    /// <summary>
    /// Starts at -1 so the first comparison with a real render queue triggers an update.
    /// </summary>
    private int         m_lastRenderQueue = -1;
    private Rect        m_rect = new Rect(0,0,1,1);
    private Vector4     m_border = Vector4.zero;

    protected override void Awake()
    {
        base.Awake();
        m_editMaterial  = null;
        m_renderer      = this.GetComponent<Renderer>();
    }

    void UpdateRenderQueue()
    {
        m_lastRenderQueue = drawCall.renderQueue;
        if ( m_renderer != null )
        {
            // material reads Renderer.material, which in Unity gives this renderer its own
            // material instance, so the queue change affects only this particle object.
            material.renderQueue = m_lastRenderQueue;
        }
        // The material is cached so that a swapped material also triggers an update in
        // OnWillRenderObject.
        m_material = material;
    }

    void OnWillRenderObject()
    {
        if ( drawCall != null )
        {
            if ( m_lastRenderQueue != drawCall.renderQueue ||
                 m_material != material)
            {
                UpdateRenderQueue();
            }
        }
    }

    IEnumerator OnUpdateRenderData()
    {
        yield return new WaitForEndOfFrame();
    }

    public override void OnFill( BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols )
    {
        // Both rects cover the full unit square, with no sub-rectangle of a texture.
        Fill( verts, uvs, cols, new Rect(0, 0, 1, 1 ), new Rect( 0, 0, 1, 1 ) );
    }

    public override Texture mainTexture
    {
        get 
        {
            if ( material == null )
            {             
                return null;
            }
            return material.mainTexture;
        }
        set
        {
            
        }
    }

    public override Material material
    {
        get
        { 
            if ( m_renderer == null )
            {
                return null;
            }
            return m_renderer.material;
        }

        set
        {

        }
    }

    public override Shader shader
    {
        get 
        {
            if ( material != null )
            {
                return material.shader;
            }
            return null;
        }
        set
        {

        }
    }

    public override bool premultipliedAlpha
    {
        get
        {
            return false;
        }
    }
    public override Vector4 border
    {
        get
        {
            return m_border;
        }
        set
        {
            
        }
    }

    public Rect uvRect
    {
        get
        {
            return m_rect;
        }
        set
        {

        }
    }

    public override Vector4 drawingDimensions
    {
        get
        {
            // Returns m_border, which nothing in this class changes, so it stays Vector4.zero.
            return m_border;
        }
    }
}
