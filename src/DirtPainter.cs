/*
 * Keeps a GPU dirt map of footpaths. Each frame, one registered human that is moving on ground at
 * least 9.99 high stamps a randomly rotated mask into a pair of ping-pong render textures, which
 * the target material reads as its alpha map. Every paint reads the source texture through the
 * impulse shader into the destination, then copies the destination back, so both textures hold the
 * same image. GetColor samples a CPU copy in renderTexture2D, which is refreshed on load and after
 * 240 seconds of accumulated time. The static reset, load and read methods use the textures and
 * materials made in Start, so Start must have run first.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
public class DirtPainter : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. The static methods reach the painter through it, and Register and UnRegister
    /// only warn or return while it is null.
    /// </summary>
    public static DirtPainter Instance;

    /// <summary>
    /// Update shows or hides this renderer to follow the hide-footpaths setting.
    /// </summary>
    public MeshRenderer dirtRenderer;
    public Texture2D startingColorTextureSource;
    /// <summary>
    /// CPU-readable copy of the dirt map that GetColor samples. It is only as current as the last
    /// MirrorDirtTexture call.
    /// </summary>
    public Texture2D renderTexture2D;

    /// <summary>
    /// The source and destination form a ping-pong pair, each resolution×resolution ARGB32. Shaders
    /// read the source and write the destination, and a plain blit copies the result back.
    /// </summary>
    private RenderTexture colorRenderTextureSource;
    private RenderTexture colorRenderTextureDestination;
    private Transform myTransform;
    private Vector3 myTransformLocalScale;
    private Mesh myMesh;
    /// <summary>
    /// Mesh bounds multiplied by the local scale. Start fills it, and DoIt uses it to turn
    /// positions into texture coordinates and to size the stamp.
    /// </summary>
    private Vector3 myBoundsSize;

    private Vector3 tempLocation;
    private Vector4 tempShaderVectorData;
    private Material impulseLocationTexMat;
    private Material initializeToTextureMat;

    private float textureRotationAngle;
    private Quaternion textureRotationQuaternion;
    private Matrix4x4 textureRotationMatrix;
    private Vector2 vector2Zero = new Vector2(0f, 0f);
    public float uvScaleBias = 1f;
    public float colorStrength = 10f;
    public float alphaStrength = 0.007f;
    public Color colorValue;
    public Texture2D colorMaskTexture;
    public Material materialTarget;
    /// <summary>
    /// Width and height of both render textures and of renderTexture2D. The raw bytes given to
    /// SetDirtTexture are read as resolution×resolution×4 bytes, which is 67,108,864 bytes at 4096.
    /// </summary>
    private int resolution = 4096;
    /// <summary>
    /// Scratch transform that GetColor moves and rotates to map a world position onto the texture.
    /// </summary>
    public Transform rotTrans;

    /// <summary>
    /// Round-robin index into humans, used by Check.
    /// </summary>
    int i;
    float texture2DTimer = 0;

    /// <summary>
    /// Set once renderTexture2D has been filled from the render textures. Until then GetColor
    /// returns 1.
    /// </summary>
    static bool blitOnce;



    public List<Human> humans = new List<Human>();

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        this.myTransform = base.transform;
        this.myTransformLocalScale = this.myTransform.localScale;
        this.myMesh = base.GetComponent<MeshFilter>().mesh;
        this.myBoundsSize = this.myMesh.bounds.size;
        this.myTransformLocalScale = this.myTransform.localScale;
        // Mesh bounds are in local units, so each axis is scaled. For example, a bounds size of 10
        // with a scale of 51.2 gives 512.
        this.myBoundsSize = new Vector3(this.myBoundsSize.x * this.myTransformLocalScale.x, this.myBoundsSize.y * this.myTransformLocalScale.y, this.myBoundsSize.z * this.myTransformLocalScale.z);
        if (!Shader.Find("TexturePaint/TexturePaintImpulseLocationTexShader"))
        {
            Debug.LogError("TexturePaint/TexturePaintImpulseLocationTexShader could not be found.  TexturePaint cannot be simulated without this shader.");
        }
        else
        {
            this.impulseLocationTexMat = new Material(Shader.Find("TexturePaint/TexturePaintImpulseLocationTexShader"));
        }
        if (!Shader.Find("TexturePaint/TexturePaintInitializeToTextureShader"))
        {
            Debug.LogError("TexturePaint/TexturePaintInitializeToTextureShader could not be found.  TexturePaint cannot be simulated without this shader.");
        }
        else
        {
            this.initializeToTextureMat = new Material(Shader.Find("TexturePaint/TexturePaintInitializeToTextureShader"));
        }
        // A temporary camera renders once into each new render texture, so each starts with the
        // camera's image. The camera is destroyed right after.
        GameObject cameraObject = new GameObject();
        Camera camera = cameraObject.AddComponent<Camera>();
        this.colorRenderTextureSource = new RenderTexture(resolution, resolution, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
        this.colorRenderTextureSource.wrapMode = TextureWrapMode.Clamp;
        camera.targetTexture = this.colorRenderTextureSource;
        camera.Render();
        this.colorRenderTextureDestination = new RenderTexture(resolution, resolution, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
        this.colorRenderTextureDestination.wrapMode = TextureWrapMode.Clamp;
        camera.targetTexture = this.colorRenderTextureDestination;
        camera.Render();

       
        renderTexture2D = new Texture2D(resolution, resolution, TextureFormat.ARGB32, false);
        camera = null;
        Destroy(cameraObject);
        // With a starting texture, the init shader writes it into the destination, and the copy
        // back makes the source match.
        if (this.startingColorTextureSource)
        {
            this.initializeToTextureMat.SetTexture("initialTexture", this.startingColorTextureSource);
            Graphics.Blit(this.colorRenderTextureSource, this.colorRenderTextureDestination, this.initializeToTextureMat);
            Graphics.Blit(this.colorRenderTextureDestination, this.colorRenderTextureSource);
        }
        if (this.materialTarget != null)
        {
            // The material and the impulse shader are both given the source texture, which holds
            // the finished image after each paint.
            this.materialTarget.SetTexture("_alphamap", this.colorRenderTextureSource);
        }
        this.impulseLocationTexMat.SetTexture("fluidTex", this.colorRenderTextureSource);
    }

    public static void Reset() //resets dirt map
    {
   

        if (Instance == null)
        {
            return;
        }

        // renderTexture2D still holds the old map, so clearing blitOnce makes GetColor return 1
        // until the CPU copy is refreshed again.
        blitOnce = false;

            Instance.initializeToTextureMat.SetTexture("initialTexture", Instance.startingColorTextureSource);
            Graphics.Blit(Instance.colorRenderTextureSource, Instance.colorRenderTextureDestination, Instance.initializeToTextureMat);
            Graphics.Blit(Instance.colorRenderTextureDestination, Instance.colorRenderTextureSource);

           
    }

    public static Texture2D GetDirtTexture()
    {
        // ReadPixels copies from the active render texture, so the destination is made active;
        // after every paint it holds the same image as the source. Each call returns a new
        // texture.
        RenderTexture.active = Instance.colorRenderTextureDestination;
        Texture2D dirtTexture = new Texture2D(Instance.colorRenderTextureSource.width, Instance.colorRenderTextureSource.height, TextureFormat.ARGB32, false);

        dirtTexture.ReadPixels(new Rect(0, 0, Instance.colorRenderTextureSource.width, Instance.colorRenderTextureSource.height), 0, 0);

        RenderTexture.active = null;

        return dirtTexture;
    }

    public static void SetDirtTexture(byte[] textureData)
    {
        // The bytes are read as raw ARGB32 pixels at the painter's resolution.
        Texture2D texture = new Texture2D(Instance.resolution, Instance.resolution, TextureFormat.ARGB32, false);
        texture.LoadRawTextureData(textureData);
        texture.Apply();

        SetDirtTexture(texture);
        // The temporary texture is only needed for the blits, so it is destroyed. The CPU copy is
        // then refreshed from the render texture.
        Destroy(texture);
        Instance.MirrorDirtTexture();
    }

    public static void SetDirtTexture(Texture2D texture)
    {
        Instance.initializeToTextureMat.SetTexture("initialTexture", texture);
        Graphics.Blit(Instance.colorRenderTextureSource, Instance.colorRenderTextureDestination, Instance.initializeToTextureMat);
        Graphics.Blit(Instance.colorRenderTextureDestination, Instance.colorRenderTextureSource);
        // Marks the map as loaded, so GetColor starts sampling renderTexture2D.
        blitOnce = true;
    }
    
    void Update()
    {
        // The timer accumulates every frame, and DoIt uses it to decide when to refresh the CPU
        // copy.
        texture2DTimer += Time.deltaTime;
             

        if (Time.timeScale != 0.0001f)//do not update when game in menu or demonstration
		{
            // Painting happens only while the hide-footpaths setting is 0.
            if (PlayerPrefs.GetInt("settings.gameplay.hidefootpaths", 0) == 0)
                Check();
        }

        // The renderer follows the same setting and is changed only when it differs from it.
        if (PlayerPrefs.GetInt("settings.gameplay.hidefootpaths", 0) == 1 && dirtRenderer.enabled)
        {
            dirtRenderer.enabled = false;
            
        }else if (PlayerPrefs.GetInt("settings.gameplay.hidefootpaths", 0) == 0 && !dirtRenderer.enabled)
        {
            dirtRenderer.enabled = true;          
        }

    }


	public static void Register (Human actor) {
		if (Instance == null) {
			Debug.LogWarning("Cannot register human to dirt system. Dirt system deactivated?");
			return;
		}
		// The Contains check keeps a human from being listed, and so visited by Check, twice.
		if (!Instance.humans.Contains(actor))
			Instance.humans.Add(actor);
	}

	public static void UnRegister (Human actor) {
		if (Instance == null)
			return;
		if (Instance.humans.Contains(actor))
			Instance.humans.Remove(actor);
	}
    

    public static float GetColor(Vector3 position)
    {
        // Before any load or refresh, every position reads as 1.
        if (!blitOnce)
            return 1f;

        Instance.rotTrans.position = position;
        // World units per texel across the terrain's width.
        float textureSizeX = (Terrain.activeTerrain.terrainData.size.x / 4096);
         
        // Rotating 180° about the vertical axis through (256, 10, 256) maps x to 512 − x and z to
        // 512 − z. For example, (100, y, 50) becomes (412, y, 462), which on a terrain 512 wide
        // (0.125 units per texel) is texel (3296, 3696).
        Instance.rotTrans.RotateAround(new Vector3(256, 10, 256), Vector3.up, -180f);
        position = Instance.rotTrans.position;

        int texX = Mathf.RoundToInt(position.x / textureSizeX);
        int texY = Mathf.RoundToInt(position.z / textureSizeX);
      
        // The red channel is cast to a byte (0 to 255) and returned as a float, so a loaded map
        // yields values up to 255, while the unloaded default is 1.
        return ((Color32)Instance.renderTexture2D.GetPixel(texX, texY)).r;        
    }

    

    void Check() { 

        // Paints at most one human per frame, cycling through the list. The index wraps at the end
        // of the list, or when the list has shrunk below it.
        if (humans.Count == 0)
            return;

        if (i >= humans.Count)
            i = 0;

        float alpha;

        // Only moving humans whose sampled ground height is at least 9.99 leave marks.
        if (Terrain.activeTerrain.SampleHeight(humans[i].CachedTransform.position) >= 9.99f && humans[i].status == HumanStatus.Moving)
        {
            // Stamp strength grows with the number of humans; for example, 10 humans give 0.003 +
            // 0.007 = 0.01.
            alpha = 0.003f + 0.0007f * humans.Count;
            DoIt(humans[i].CachedTransform, alpha);
        }
        
        i++;  
    }


    void DoIt(Transform actorMyTransform, float alpha)
	{               

		impulseLocationTexMat.SetFloat("globalStrength", alpha);
		// The actor's position in the painter's local space becomes a coordinate from 0 to 1 along
		// x and z, flipped on both axes.
		this.tempLocation = this.myTransform.InverseTransformPoint(actorMyTransform.position);
		// myBoundsSize already includes the scale, so the scale cancels: u = (1 − local.x / mesh
		// bounds x) / 2. Local x of 0 gives 0.5, and local x equal to the mesh bounds width gives
		// 0.
		this.tempShaderVectorData.x = (this.tempLocation.x * this.myTransformLocalScale.x / this.myBoundsSize.x * -1f + 1f) * 0.5f;
		this.tempShaderVectorData.y = (this.tempLocation.z * this.myTransformLocalScale.z / this.myBoundsSize.z * -1f + 1f) * 0.5f;
		// The colour's alpha is passed to the shader in z.
		this.tempShaderVectorData.z = colorValue.a;
										

		this.impulseLocationTexMat.SetVector("textureData", this.tempShaderVectorData);
		this.impulseLocationTexMat.SetTexture("colorTexMask", this.colorMaskTexture);
		this.impulseLocationTexMat.SetVector("modColor", this.colorValue);

		// Each stamp gets a random whole-degree rotation between 0 and 359.
		this.textureRotationAngle = UnityEngine.Random.Range(0, 360);
		this.textureRotationQuaternion = Quaternion.Euler(0f, 0f, this.textureRotationAngle);
		// The scale on each axis is 1 / (1.8 × colorStrength / size × uvScaleBias). With strength
		// 10, a size of 512 and a bias of 1, it is about 28.4.
		this.textureRotationMatrix = Matrix4x4.TRS(this.vector2Zero, this.textureRotationQuaternion, new Vector2(1f / (1.8f * (this.colorStrength / this.myBoundsSize.x) * this.uvScaleBias), 1f / (1.8f * (this.colorStrength / this.myBoundsSize.z) * this.uvScaleBias)));
		this.impulseLocationTexMat.SetMatrix("rotationMatrix", this.textureRotationMatrix);
		// The shader reads the source, bound as fluidTex in Start, and writes the stamped image to
		// the destination. Copying back keeps the two textures equal for the next stamp.
		Graphics.Blit(this.colorRenderTextureSource, this.colorRenderTextureDestination, this.impulseLocationTexMat);
		Graphics.Blit(this.colorRenderTextureDestination, this.colorRenderTextureSource);

        // The timer is only checked here, so the CPU copy is refreshed on the first paint after
        // 240 accumulated seconds.
        if (texture2DTimer >= 240)
        {
            Instance.MirrorDirtTexture();
            texture2DTimer = 0;
            blitOnce = true;
        }
	}

    public void MirrorDirtTexture()
    {
        // ReadPixels reads the active render texture, and Apply uploads the copied pixels of
        // renderTexture2D.
        RenderTexture.active = colorRenderTextureDestination;
        renderTexture2D.ReadPixels(new Rect(0, 0, colorRenderTextureDestination.width, colorRenderTextureDestination.height), 0, 0);
        renderTexture2D.Apply();
    }


}
