/*
 * Draws sail textures off screen. A camera that renders only on demand draws a small scene of
 * quads, whose materials are set from a base texture, a mesh part with its color, and either a
 * logo with its color or a badge. Each result is a 128x128 RenderTexture stored in textureMap_
 * under a key built from the texture name and the part ids, so a repeat request returns the same
 * object. Both drawing paths reuse the same materials and switch the same renderers on and off,
 * and Clear destroys every cached texture at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class SailRenderCamera : MonoBehaviour {
	
	public Renderer meshRenderer_;
	public Renderer logoRenderer_;
	public Renderer badgeRenderer_;
	public Renderer normalRenderer_;
	
	private Material meshMat_;
	private Material badgeMat_;
	private Material logoMat_;
	private Material normalMat_;
	
	/// <summary>
	/// Holds both logo-style and badge-style keys, which the two AssembleID overloads build in
	/// different formats.
	/// </summary>
	private Dictionary<string, RenderTexture> textureMap_ = new Dictionary<string, RenderTexture>();
	
	static int MESH_BASE_INTERVAL = 100;
	static int COLOR_INTERVAL = 100;
	static int LOGO_BASE_INTERVAL = 1000;
	
	static int RENDER_WIDTH = 128;
	static int RENDER_HEIGHT = 128;
	
	/// <summary>
	/// The camera stays off except during a render call. Each renderer gets its own copy of its
	/// shared material, so later texture and color changes stay on this object.
	/// </summary>
	public void Awake(){
		camera.enabled =false;
		meshMat_ = new Material(meshRenderer_.sharedMaterial);
		meshRenderer_.material = meshMat_;
		badgeMat_ = new Material(badgeRenderer_.sharedMaterial);
		badgeRenderer_.material = badgeMat_;
		logoMat_ = new Material(logoRenderer_.sharedMaterial);
		logoRenderer_.material = logoMat_;
		normalMat_ = new Material(normalRenderer_.sharedMaterial);
		normalRenderer_.material = normalMat_;
	}
	
	/// <summary>
	/// Textures already handed to callers are destroyed as well, so they must not be used after
	/// this call.
	/// </summary>
	public void Clear(){
		foreach(RenderTexture tex in textureMap_.Values){
			DestroyImmediate(tex);
		}
		textureMap_.Clear();
	}
	
	public RenderTexture CreateNormalTexture(Texture2D tex2D, 
	                                         SailPartType logoPart,
	                                         int logoColorId){
		// Passes no mesh part and mesh color 0, so only the base and the logo are combined.
		return CreateTexture(tex2D, null, 0, logoPart, logoColorId);
	}
	
	public RenderTexture CreateNormalTexture(Texture2D tex2D, SailPartType badgeTexPart){
		return CreateTexture(tex2D, null, 0, badgeTexPart);
	}
	
	public RenderTexture CreateTexture(Texture2D tex2D, 
	                                   SailPartType meshTexPart,
	                                   int meshColorId,
	                                   SailPartType logoPart,
	                                   int logoColorId){
		var id = AssembleID(tex2D.name, meshTexPart, meshColorId, logoPart, logoColorId);
		Debug.Log("tex id is "+id);
		RenderTexture renderTex = null;
		if(textureMap_.TryGetValue(id, out renderTex)){
			Debug.Log("has the texture now "+id);
			return renderTex;
		}
		// Only a cache miss renders, and BuildNewSailTex itself does not touch the cache.
		renderTex = BuildNewSailTex(tex2D, meshTexPart, meshColorId, logoPart, logoColorId);
		textureMap_[id] = renderTex;
		return renderTex;
	}
	
	public RenderTexture CreateTexture(Texture2D tex2D, 
	                                   SailPartType meshTexPart,
	                                   int meshColorId,
	                                   SailPartType badgeTexPart){
		var id = AssembleID(tex2D.name, meshTexPart, meshColorId, badgeTexPart);
		RenderTexture renderTex = null;
		if(textureMap_.TryGetValue(id, out renderTex)){
			return renderTex;
		}
		Texture2D badgeTex2D = null;
		if(badgeTexPart != null){
			badgeTex2D = Resources.Load(badgeTexPart.texturePath_) as Texture2D;
		}
		
		var meshColor = SailColorFactory.GetInstance().GetMeshColor(meshColorId);
		
		Texture2D meshTex2D = null;
		if(meshTexPart != null){
			meshRenderer_.gameObject.SetActive(true);
			normalRenderer_.gameObject.SetActive(false);
			Debug.Log("has mesh text part ");
			meshTex2D = Resources.Load(meshTexPart.texturePath_) as Texture2D;
			meshMat_.mainTexture = tex2D;
			meshMat_.color = meshColor;
			meshMat_.SetTexture("_FlagTex", meshTex2D);
		}
		else{
			Debug.Log("no mesh text part ");
			meshRenderer_.gameObject.SetActive(true);
			normalRenderer_.gameObject.SetActive(false);
			meshMat_.mainTexture = tex2D;
			// Without a mesh part the mesh material is tinted black and its _FlagTex is cleared,
			// so nothing from a previous render carries over.
			meshMat_.color = Color.black;
			meshMat_.SetTexture("_FlagTex", null);
		}
		
		// A new texture is created on each miss and stays in the cache until Clear.
		renderTex = new RenderTexture(RENDER_WIDTH, RENDER_HEIGHT, 0);

		// Badge path: the logo quad is hidden and the badge quad shows badgeTex2D, which is null
		// when no badge part was given. The target is set, rendered and reset in one sequence.
		camera.enabled = true;
		logoRenderer_.gameObject.SetActive(false);
		badgeRenderer_.gameObject.SetActive(true);
		badgeMat_.mainTexture = badgeTex2D;
		RenderTexture.active = renderTex;
    	camera.targetTexture = renderTex;
    	camera.Render();
    	camera.targetTexture = null;
		RenderTexture.active = null;
		camera.enabled = false;
		
		textureMap_[id] = renderTex;
		return renderTex;
	}
	
	public RenderTexture BuildNewSailTex(Texture2D tex2D, 
	                                     SailPartType meshTexPart,
	                                     int meshColorId,
	                                     SailPartType logoPart,
	                                     int logoColorId){
		var meshColor = SailColorFactory.GetInstance().GetMeshColor(meshColorId);
		var logoColor = SailColorFactory.GetInstance().GetLogoColor(logoColorId);
		Texture2D logoTex2D = null;
		if(logoPart != null){
			logoTex2D = Resources.Load(logoPart.texturePath_) as Texture2D;
		}

		Texture2D meshTex2D = null;
		if(meshTexPart != null){
			Debug.Log("has mesh text part ");
			meshRenderer_.gameObject.SetActive(true);
			normalRenderer_.gameObject.SetActive(false);
			meshTex2D = Resources.Load(meshTexPart.texturePath_) as Texture2D;
			meshMat_.mainTexture = tex2D;
			meshMat_.color = meshColor;
			meshMat_.SetTexture("_FlagTex", meshTex2D);
		}
		else{
			Debug.Log("has mesh text part ");
			meshRenderer_.gameObject.SetActive(true);
			normalRenderer_.gameObject.SetActive(false);
			meshMat_.mainTexture = tex2D;
			meshMat_.color = Color.black;
			meshMat_.SetTexture("_FlagTex", null);
		}
		
		RenderTexture renderTex = new RenderTexture(RENDER_WIDTH, RENDER_HEIGHT, 0);
		camera.enabled = true;
		// Logo path: the badge quad is hidden and the logo quad shows the logo, tinted by its
		// color.
		logoRenderer_.gameObject.SetActive(true);
		badgeRenderer_.gameObject.SetActive(false);
		logoMat_.color = logoColor;
		logoMat_.mainTexture = logoTex2D;
		RenderTexture.active = renderTex;
    	camera.targetTexture = renderTex;
    	camera.Render();
    	camera.targetTexture = null;
		RenderTexture.active = null;
		camera.enabled = false;
		return renderTex;
	}

	public string AssembleID(string prefix, SailPartType meshTexPart, int meshColorId, SailPartType badgeTexPart){
		var badgePartId = 0;
		var meshPartId = 0;
		if(badgeTexPart != null){
			badgePartId = badgeTexPart.id_;
		}
		if(meshTexPart != null){
			meshPartId = meshTexPart.id_;
		}
		// Example: prefix "sail", mesh 2, color 5 and badge 7 give "sail_2_5_7"; a missing part
		// counts as 0.
		return prefix+"_"+meshPartId+"_"+meshColorId+"_"+badgePartId;
	}

	public string AssembleID(string prefix, 
	                         SailPartType meshTexPart, 
	                         int meshColorId,
	                         SailPartType logoPart, 
	                         int logoColorId){
		var logoPartId = 0;
		var meshPartId = 0;
		if(meshTexPart != null){
			meshPartId = meshTexPart.id_;
		}

		if(logoPart != null){
			logoPartId = logoPart.id_;
		}
		var id = 0;
		// Each value gets its own decimal slot. Mesh 1, mesh color 2, logo 3 and logo color 4 give
		// 1,000,000,000 + 20,000,000 + 300,000 + 400 = 1,020,300,400, which is appended to the
		// prefix with no separator.
		id += meshPartId*MESH_BASE_INTERVAL*COLOR_INTERVAL*COLOR_INTERVAL*LOGO_BASE_INTERVAL;
		id += meshColorId*COLOR_INTERVAL*COLOR_INTERVAL*LOGO_BASE_INTERVAL;
		id += logoPartId*COLOR_INTERVAL*LOGO_BASE_INTERVAL;
		id += logoColorId*COLOR_INTERVAL;
		return prefix+id;
	}
}
