/*
 * Declares enums, interfaces, delegates and one struct across several namespaces, with no
 * executable code of its own. Every enum member has an explicit number, so each integer keeps
 * naming the same member regardless of declaration order. The interfaces only fix the method
 * shapes that implementing classes must provide.
 */
using UnityEngine;

namespace AdvancedInspector
{
	/// <summary>
	/// Backed by byte, so every value fits in one byte. There is no zero member, so
	/// default(ByteEnum) is 0 and names no member.
	/// </summary>
	public enum ByteEnum : byte
	{
		One = 1,
		Two = 2,
		Three = 3
	}

	public enum MyCollectionEnum
	{
		ZeroValue = 0,
		FirstValue = 1,
		SecondValue = 2,
		ThirdValue = 3,
		ForthValue = 4
	}

	/// <summary>
	/// Values are powers of two, so members can be ORed, for example FirstValue | ThirdValue = 5.
	/// Without the Flags attribute, ToString on such a combination returns the number rather than
	/// member names. There is also no zero member.
	/// </summary>
	public enum MyEnum
	{
		FirstValue = 1,
		SecondValue = 2,
		ThirdValue = 4,
		ForthValue = 8
	}
}

namespace AnimationOrTween
{
	[DoNotObfuscateNGUI]
	public enum Direction
	{
		/// <summary>
		/// Reverse and Forward are each other's negation, and Toggle sits at zero as the default
		/// value.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1
	}

	[DoNotObfuscateNGUI]
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1
	}

	[DoNotObfuscateNGUI]
	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2
	}
}

namespace Delaunay
{
	public interface ICoord
	{
		Vector2 Coord { get; }
	}

	public enum KruskalType
	{
		MINIMUM = 0,
		MAXIMUM = 1
	}

	public enum VertexOrSite
	{
		VERTEX = 0,
		SITE = 1
	}
}

namespace Delaunay.Geo
{
	public enum Winding
	{
		NONE = 0,
		CLOCKWISE = 1,
		COUNTERCLOCKWISE = 2
	}
}

namespace Delaunay.LR
{
	public enum Side
	{
		LEFT = 0,
		RIGHT = 1
	}
}

namespace Delaunay.Utils
{
	public interface IDisposable
	{
		void Dispose();
	}
}

namespace DigitalOpus.MB.Core
{
	public enum MB2_LightmapOptions
	{
		preserve_current_lightmapping = 0,
		ignore_UV2 = 1,
		copy_UV2_unchanged = 2,
		generate_new_UV2_layout = 3,
		copy_UV2_unchanged_to_separate_rects = 4
	}

	/// <summary>
	/// Numbers rise from none to trace, so a level can be compared numerically against a threshold.
	/// </summary>
	public enum MB2_LogLevel
	{
		none = 0,
		error = 1,
		warn = 2,
		info = 3,
		debug = 4,
		trace = 5
	}

	public enum MB2_OutputOptions
	{
		bakeIntoSceneObject = 0,
		bakeMeshAssetsInPlace = 1,
		bakeIntoPrefab = 2
	}

	public enum MB2_PackingAlgorithmEnum
	{
		UnitysPackTextures = 0,
		MeshBakerTexturePacker = 1,
		MeshBakerTexturePacker_Fast = 2
	}

	public enum MB2_ValidationLevel
	{
		none = 0,
		quick = 1,
		robust = 2
	}

	public enum MB_ObjsToCombineTypes
	{
		prefabOnly = 0,
		sceneObjOnly = 1,
		dontCare = 2
	}

	/// <summary>
	/// Shares member names with MB2_OutputOptions but not their numbers: bakeIntoPrefab is 0 here
	/// and 2 there. Converting between the two enums through the integer therefore changes the
	/// meaning.
	/// </summary>
	public enum MB_OutputOptions
	{
		bakeIntoPrefab = 0,
		bakeMeshsInPlace = 1,
		bakeTextureAtlasesOnly = 2,
		bakeIntoSceneObject = 3
	}

	public enum MB_RenderType
	{
		meshRenderer = 0,
		skinnedMeshRenderer = 1
	}

	public delegate bool ProgressUpdateCancelableDelegate(string msg, float progress);

	public delegate void ProgressUpdateDelegate(string msg, float progress);

	public interface TextureBlender
	{
		bool DoesShaderNameMatch(string shaderName);

		void OnBeforeTintTexture(Material sourceMat, string shaderTexturePropertyName);

		Color OnBlendTexturePixel(string shaderPropertyName, Color pixelColor);

		bool NonTexturePropertiesAreEqual(Material a, Material b);

		void SetNonTexturePropertyValuesOnResultMaterial(Material resultMaterial);

		Color GetColorIfNoTexture(Material m, ShaderTextureProperty texPropertyName);
	}
}

namespace GameUtils.ObjectPool
{
	public interface IPooledObject
	{
		void OnEnterPool();

		bool IsReleased { get; set; }
	}
}

namespace I2.Loc
{
	public interface ILocalizationParamsManager
	{
		string GetParameterValue(string Param);
	}

	public interface IResourceManager_Bundles
	{
		T LoadFromBundle<T>(string path) where T : UnityEngine.Object;
	}

	public enum TranslationFlag : byte
	{
		AutoTranslated_Normal = 1,
		AutoTranslated_Touch = 2,
		/// <summary>
		/// 255 sets all eight bits of the byte, so a bitwise AND of it with Normal (1) or Touch (2)
		/// is nonzero.
		/// </summary>
		AutoTranslated_All = 255
	}

	/// <summary>
	/// As a struct it is copied on assignment, but the array fields are references. A copy
	/// therefore still shares TargetLanguagesCode and Results with the original.
	/// </summary>
	public struct TranslationRequest
	{
		public string Term;

		public string Text;

		public string LanguageCode;

		public string[] TargetLanguagesCode;

		public string[] Results;
	}

	public enum eLanguageDataFlags
	{
		DISABLED = 1,
		KEEP_LOADED = 2,
		NOT_LOADED = 4
	}

	public enum eSpreadsheetUpdateMode
	{
		None = 0,
		Replace = 1,
		Merge = 2,
		AddNewTerms = 3
	}

	public enum eTermType
	{
		Text = 0,
		Font = 1,
		Texture = 2,
		AudioClip = 3,
		GameObject = 4,
		Sprite = 5,
		Material = 6,
		UIAtlas = 7,
		UIFont = 8,
		Object = 9
	}

	public enum eTransTag_Input
	{
		Any = 0,
		PC = 1,
		Touch = 2
	}

	public enum eTransTag_Plural
	{
		Any = 0,
		Zero = 1,
		One = 2,
		Many = 3
	}
}

namespace MadGoat_SSAA
{
	public enum Filter
	{
		NEAREST_NEIGHBOR = 0,
		BILINEAR = 1,
		BICUBIC = 2
	}

	public enum Mode
	{
		SSAA = 0,
		ResolutionScale = 1,
		/// <summary>
		/// AdaptiveResolution (3) is declared before Custom (2). Code must rely on the numbers
		/// rather than declaration order, and Enum.GetValues returns the members sorted by value.
		/// </summary>
		AdaptiveResolution = 3,
		Custom = 2
	}

	public enum SSAAMode
	{
		SSAA_OFF = 0,
		SSAA_HALF = 1,
		SSAA_X2 = 2,
		SSAA_X4 = 3
	}
}
