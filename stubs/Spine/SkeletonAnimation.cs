// Stand-in for spine-unity's SkeletonRenderer, SkeletonAnimation and data assets (a renderer, not rebuilt): builds the skeleton and animation state and moves the state on each frame; draws nothing; written for this project.
using System;
using UnityEngine;

namespace Spine.Unity
{
	public class AtlasAsset : ScriptableObject
	{
		// No atlas texture is ever loaded by the stand-in, so there is nothing to release.
		public void Clear() { }
	}

	public class SkeletonDataAsset : ScriptableObject
	{
		public AtlasAsset[] atlasAssets = new AtlasAsset[0];
		public TextAsset skeletonJSON;
		SkeletonData skeletonData;

		public void Clear() { skeletonData = null; }

		// Spine reads the skeleton file here, again after a Clear; without one the stand-in starts from empty data (with its default skin).
		public SkeletonData GetSkeletonData(bool quiet)
		{
			if (skeletonData == null)
				skeletonData = skeletonJSON == null || string.IsNullOrEmpty(skeletonJSON.text) ? new SkeletonData() : SkeletonJson.ReadSkeletonData(skeletonJSON.text);
			return skeletonData;
		}
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class SkeletonRenderer : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
		public string initialSkinName;
		[NonSerialized] public Skeleton skeleton;

		public bool valid { get { return skeleton != null; } }

		public Skeleton Skeleton { get { Initialize(false); return skeleton; } }

		public virtual void Awake() { Initialize(false); }

		public void Initialize() { Initialize(false); }

		public virtual void Initialize(bool overwrite)
		{
			if (valid && !overwrite) return;
			skeleton = null;
			if (skeletonDataAsset == null)
			{
				Debug.LogError("Missing SkeletonData asset.");
				return;
			}
			SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
			skeleton = new Skeleton(data);
			if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default")
			{
				// The asset's skins are not read from a file: a skin it does not list yet is added, empty.
				Skin skin = data.FindSkin(initialSkinName);
				if (skin == null) data.Skins.Add(skin = new Skin(initialSkinName));
				skeleton.SetSkin(skin);
			}
		}
	}

	public class SkeletonAnimation : SkeletonRenderer
	{
		[NonSerialized] public AnimationState state;
		public float timeScale = 1;

		public override void Initialize(bool overwrite)
		{
			if (valid && state != null && !overwrite) return;
			base.Initialize(overwrite || state == null);
			state = null;
			if (!valid) return;
			state = new AnimationState(skeletonDataAsset.GetSkeletonData(false));
		}

		public virtual void Update()
		{
			if (!valid || state == null) return;
			float delta = Time.deltaTime * timeScale;
			state.Update(delta);
			state.Apply(skeleton);
		}
	}
}
