/*
 * Builds hero and princess avatars from prefabs kept in sourceLib under their id text. Each avatar
 * is a unit shell with a Hero or Queen component and a "Body" child. When the needed prefabs are
 * already in sourceLib, the avatar is built at once; otherwise an empty body is attached and a
 * BuildInfoVO is queued. The queue runs one entry at a time: BuildNextAvatar loads the missing
 * bundles through the one BundleLoader, and OnGetBundle pulls the prefab out and stores it.
 * BuildHeroAsset or BuildPrincessAsset then swaps in the real body, and OnAvatarBuildOver
 * schedules the next entry. curBuildInfo, curBundleInfo, curBundle and isOnBuilding are shared
 * across these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvatarManager : GameAssetBuilderBase 
{
	#region member
	public const string INSTANS_NAME = "[AvatarManager]";
	public const float OUTLINE_SIZE_HERO_AVATAR = 0.01f;
	public const float OUTLINE_SIZE_WEAPON_AVATAR = 0.01f;
	
	/// <summary>
	/// Per-request record carried through the queue: ids, the bundle entries to load, the ready
	/// flags refreshed by CheckBuildStep, the target model and the callback.
	/// </summary>
	public class BuildInfoVO
	{
		public BuildType buildType;
		
		public int heroId;
		public int weaponId;
		public int princessId;
		
		// set outline only support hero avatar from bundle; 
		public float outlineSize;
		
		public BundleInfoVO heroBundleInfo;
		public BundleInfoVO weaponBundleInfo;
		public BundleInfoVO princessBundleInfo;
		
		public bool isHeroReady;
		public bool isWeaponReady;
		public bool isPrincessReady;
		
		public string heroSrcName;
		public string weaponSrcName;
		public string princessSrcName;
		
		public Hero heroModel;
		public Queen princessModel;
		
		public AssetBundle bundle;
		
		public OnAvatarBuildOverHandler onBuildOver;
	}
	
	private static AvatarManager instance;
	
	private BootDataVO bootData;
	private BundleLoader loader;
	
	/// <summary>
	/// Loaded prefabs keyed by id text; for example, hero 12 is stored under "12". Entries stay
	/// until CleanCache and serve every later request for the same id.
	/// </summary>
	private Dictionary<string, Object> sourceLib;
	
	private BundleInfoVO curBundleInfo;
	private AssetBundle curBundle;
	
	private Queue<BuildInfoVO> buildQueue;
	private bool isOnBuilding;
	
	private BuildInfoVO curBuildInfo;
	
	public enum BuildType{
		Hero,
		Princess
	}
	
	public delegate void OnQueueBuildOverHandler();
	public OnQueueBuildOverHandler onQueueBuildOver;

	public delegate void OnAvatarBuildOverHandler(GameObject avatarObject);
	#endregion	
	
	#region const & instance
	public static AvatarManager Instance{
		get{
			if(instance == null){
				GameObject instanceObject = new GameObject(INSTANS_NAME);				
				instance = instanceObject.AddComponent<AvatarManager>();
				instance.Init();
			} 
			return instance;
		}
	}
	
	private void Init(){
		bootData = Global.BootData;
		
		loader = BundleLoader.GetLoader("AvatarLoader");
		AddChildObject(loader.gameObject);
		
		sourceLib = new Dictionary<string, Object>();
		
		buildQueue = new Queue<BuildInfoVO>();
		isOnBuilding = false;
	}
	#endregion
	
	#region lib
	public bool isSourceExist(string name){
		return sourceLib.ContainsKey(name);
	}
	
	private Object GetSource(string name){
		if(sourceLib.ContainsKey(name)){
			return sourceLib[name];
		}
		return null;
	}
	
	/// <summary>
	/// Renames the prefab to "AM[name]" and overwrites any earlier entry with the same key.
	/// </summary>
	private void AddSource(string name, Object source){
		Debug.Log("Add Source: "+name+" -- "+source);
		source.name = "AM["+name+"]";
		sourceLib[name] = source;
	}
	
	/// <summary>
	/// Returns a new instance of the stored prefab, or null when the key is absent.
	/// </summary>
	private GameObject GetObjectInstance(string name){
		Object source = GetSource(name);
		if(source == null){
			Debug.Log("Can't Find Source: "+name);
			return null;
		}
		
		GameObject resGo = Instantiate(source) as GameObject;
		
		return resGo;
	}
	#endregion
	
	#region bundle
	/// <summary>
	/// Resources-priority bundles load from the local "Bundle/&lt;name&gt;" path; every other
	/// priority loads src with the entry's version. Either way the result comes back through
	/// OnBundleLoaded.
	/// </summary>
	private void StartLoadBundle(BundleInfoVO bundleInfo){
		curBundleInfo = bundleInfo;
		
		Debug.Log("----LoadBundle: "+curBundleInfo.bundleName);
		
		if(bundleInfo.pirority == BundleInfoVO.LoadPriority.Resources)
		{
			string localUrl = "Bundle/" + bundleInfo.bundleName;
			loader.LoadLocalBundle(localUrl, OnBundleLoaded);
			
			return;
		}
		
		loader.LoadBundle(bundleInfo.src, bundleInfo.version, OnBundleLoaded);
	}
	
	/// <summary>
	/// On success the bundle stays in curBundle only while OnGetBundle takes out the prefab. It is
	/// then freed with Unload(false), which keeps the extracted asset. A failed load reaches
	/// OnGetBundle with null, which moves on to the next queue entry.
	/// </summary>
	private void OnBundleLoaded(BundleLoader.LoadInfo loadInfo){
		Debug.Log("----OnBundleLoaded: "+curBundleInfo.bundleName + " code: " + loadInfo.code);
		
		if(loadInfo.code == 0){
			curBundle = loadInfo.bundle;
			
			curBundle.name = curBundleInfo.bundleName;
			
			OnGetBundle(curBundle);
			
			UnloadBundle();
		}
		else{
			Debug.Log("----------- LoadBundle Error: "+curBundleInfo.bundleName);
			OnGetBundle(null);
		}
	}
	
	private void UnloadBundle(){
		if(curBundle != null){
			Debug.Log("++++++++++++Unload Bundle: " + curBundle.name);
			curBundle.Unload(false);
			curBundle = null;
		}
	}
	#endregion
	
	#region buildInfo
	/// <summary>
	/// Records the hero and weapon source keys, and looks up each bundle entry by the name UFactory
	/// gives for the id.
	/// </summary>
	private BuildInfoVO GetHeroBuidleInfo(int heroId, int weaponId, Hero model){
		BuildInfoVO vo = new BuildInfoVO();
		
		vo.buildType = BuildType.Hero;
		
		vo.heroModel = model;
		
		vo.heroId = heroId;
		vo.heroSrcName = heroId.ToString();
		vo.weaponId = weaponId;
		vo.weaponSrcName = weaponId.ToString();
		
		vo.heroBundleInfo = bootData.GetBundleInfoByName(UFactory.GetHeroBundleNameById(heroId));
		vo.weaponBundleInfo = bootData.GetBundleInfoByName(UFactory.GetWeaponBundleNameById(weaponId));
		
		return vo;
	}
	
	private BuildInfoVO GetPrincessBuildInfo(int princessId, Queen model){
		BuildInfoVO vo = new BuildInfoVO();
		
		vo.buildType = BuildType.Princess;
		
		vo.princessModel = model;
		
		vo.princessId = princessId;
		vo.princessSrcName = princessId.ToString();
		
		vo.princessBundleInfo = bootData.GetBundleInfoByName(UFactory.GetPrincessBundleNameById(princessId));
		
		return vo;
	}
	#endregion
	
	#region build
	/// <summary>
	/// Each call cancels any pending StartBuildQueue and schedules it again 0.05 s later, so a
	/// burst of requests starts the queue only once. While a build is running, the entry just waits
	/// in the queue until BuildNextAvatar reaches it.
	/// </summary>
	private void AddQueue(BuildInfoVO buildVo){
		buildQueue.Enqueue(buildVo);
		
		if(!isOnBuilding){
			
			string methodName = "StartBuildQueue";
			
			if(IsInvoking(methodName)){
				CancelInvoke(methodName);
			}
			
			Invoke(methodName, 0.05f);
		}
	}
	
	private void StartBuildQueue(){
		isOnBuilding = true;
		
		BuildNextAvatar();	
	}
	
	private void OnBuildQueueEnd(){
		Debug.Log("--------------All Avatar Build Over--------------");
		isOnBuilding = false;
		if(onQueueBuildOver != null){
			onQueueBuildOver();
		}
	}
	
	/// <summary>
	/// Releases any bundle still held before moving on. For a hero, the hero bundle loads first,
	/// then the weapon bundle, and then the asset is built. A step is skipped when CheckBuildStep
	/// finds its prefab already in sourceLib, so two queued requests for hero 12 load its bundle
	/// only once.
	/// </summary>
	private void BuildNextAvatar(){
		if(curBundle != null){
			curBundle.Unload(false);	
			curBundle = null;
		}
		
		if(buildQueue.Count > 0){
			curBuildInfo = buildQueue.Dequeue();
			Debug.Log(">>>>> Build Next Avatar: "+curBuildInfo.buildType);
			CheckBuildStep();
			switch(curBuildInfo.buildType){
				case BuildType.Hero:
					// Unity reports a destroyed component as null. A request whose avatar was
					// destroyed while waiting is therefore dropped without its callback, and the
					// next entry is taken at once.
					if(curBuildInfo.heroModel == null || curBuildInfo.heroModel.gameObject == null){
						Debug.Log("Build Hero["+curBuildInfo.heroId+"] was expired");
						BuildNextAvatar();
						return;
					}
								
					if(curBuildInfo.isHeroReady){
						if(curBuildInfo.isWeaponReady){
							BuildHeroAsset();
						}
						else{
							StartLoadBundle(curBuildInfo.weaponBundleInfo);
						}
					}
					else{
						StartLoadBundle(curBuildInfo.heroBundleInfo);
					}
				break;
					
				case BuildType.Princess:
					if(curBuildInfo.isPrincessReady){
						BuildPrincessAsset();
					}
					else{
						StartLoadBundle(curBuildInfo.princessBundleInfo);
					}
				break;	
			}
		}
		else{
			// An empty queue clears isOnBuilding, so the next AddQueue schedules a fresh start.
			OnBuildQueueEnd();
		}
	}
	
	/// <summary>
	/// BuildNextAvatar is called through Invoke rather than directly, so each avatar build returns
	/// before the next one begins.
	/// </summary>
	private void OnAvatarBuildOver(){
		UnloadBundle();
		
		// delay a frame before building the next avatar
		Invoke("BuildNextAvatar", 0.02f);
	}
	
	/// <summary>
	/// Refreshes the ready flags from sourceLib, because an earlier queue entry may have stored the
	/// same prefab after this request was queued.
	/// </summary>
	private void CheckBuildStep(){
		switch(curBuildInfo.buildType){
			case BuildType.Hero:
				curBuildInfo.isHeroReady = isSourceExist(curBuildInfo.heroSrcName);
				curBuildInfo.isWeaponReady = isSourceExist(curBuildInfo.weaponSrcName);
			break;
				
			case BuildType.Princess:
				curBuildInfo.isPrincessReady = isSourceExist(curBuildInfo.princessSrcName);
			break;
		}
	}
	
	/// <summary>
	/// Stops the current download and drops every waiting request; the onBuildOver callbacks of
	/// those requests are never called.
	/// </summary>
	public void StopQueue(){
		if(loader != null){
			loader.StopLoad();
		}
		buildQueue.Clear();
	}
	
	/// <summary>
	/// After this, later Create calls find no prefab and must load their bundles again.
	/// </summary>
	public void CleanCache(){
		if(sourceLib != null){
			sourceLib.Clear();
		}
		
		Debug.Log(">>> AvatarManager: ClearCache: "+sourceLib);
	}
	
	/// <summary>
	/// CancelInvoke with no argument cancels every pending Invoke on this component, including
	/// StartBuildQueue and BuildNextAvatar, before the loader object is destroyed.
	/// </summary>
	private void CleanAll(){
		CancelInvoke();
		
		CleanCache();
		UnloadBundle();
		
		if(loader != null){
			loader.StopLoad();
			Destroy(loader.gameObject);
			loader = null;
		}
		
		Resources.UnloadUnusedAssets();
	}
	
	private void OnDestroy(){
		CleanAll();	
	}
	#endregion
	
	#region bundle
	/// <summary>
	/// Works on the bundle named in curBundleInfo. The flags are refreshed first, and then the
	/// prefab named by the source key is loaded from the bundle and stored. If the hero still lacks
	/// its weapon, the weapon bundle is requested; otherwise the asset is built.
	/// </summary>
	private void OnGetBundle(AssetBundle bundle){
		if(bundle != null){
			Debug.Log("----OnGetBundle: "+curBundleInfo.bundleName);
			
			CheckBuildStep();
			switch(curBuildInfo.buildType){
				case BuildType.Hero:
					// The loaded bundle is told apart by name. If the hero and the weapon share
					// one bundle name, the hero branch runs first, and the bundle's second load,
					// with the hero ready, gives the weapon.
					if(curBundleInfo.bundleName.Equals(curBuildInfo.heroBundleInfo.bundleName) && !(curBuildInfo.isHeroReady && curBundleInfo.bundleName.Equals(curBuildInfo.weaponBundleInfo.bundleName))){
						if(!curBuildInfo.isHeroReady){
							Object heroObject = bundle.Load(curBuildInfo.heroSrcName, typeof(GameObject));
							
							// A missing prefab drops this request without calling onBuildOver and
							// moves to the next entry; the placeholder body stays on the model.
							if(heroObject == null){
								Debug.Log(">>> Error: Can't Find Hero ["+curBuildInfo.heroSrcName+"] int Bundle ["+curBundleInfo.bundleName+"]");
								BuildNextAvatar();
								return;
							}
							AddSource(curBuildInfo.heroSrcName, heroObject);
							curBuildInfo.isHeroReady = true;
						}
						
						
						if(curBuildInfo.isWeaponReady){
							BuildHeroAsset();
						}
						else{
							StartLoadBundle(curBuildInfo.weaponBundleInfo);
						}
					}
					else if(curBundleInfo.bundleName.Equals(curBuildInfo.weaponBundleInfo.bundleName)){
						if(!curBuildInfo.isWeaponReady){
							Object weaponObject = bundle.Load(curBuildInfo.weaponSrcName, typeof(GameObject));
							
							if(weaponObject == null){
								Debug.Log(">>> Error: Can't Find Weapon ["+curBuildInfo.weaponSrcName+"] int Bundle ["+curBundleInfo.bundleName+"]");
								BuildNextAvatar();
								return;
							}
							AddSource(curBuildInfo.weaponSrcName, weaponObject);
							curBuildInfo.isWeaponReady = true;
						}
						
						BuildHeroAsset();		
					}
				break;
					
				case BuildType.Princess:
					if(!curBuildInfo.isPrincessReady){
						Object princessObject = bundle.Load(curBuildInfo.princessSrcName, typeof(GameObject));
						
						if(princessObject == null){
							Debug.Log(">>> Error: Can't Find Princess ["+curBuildInfo.princessSrcName+"] int Bundle ["+curBundleInfo.bundleName+"]");
							BuildNextAvatar();
							return;
						}
						AddSource(curBuildInfo.princessSrcName, princessObject);
						curBuildInfo.isPrincessReady = true;
					}
					BuildPrincessAsset();
				break;
			}
		}
		else{
			// A failed bundle also drops the request and leaves the empty body in place.
			Debug.Log("----GetBundle Fail: "+curBundleInfo.bundleName);
			BuildNextAvatar();
		}
	}
	
	/// <summary>
	/// Instantiates the stored hero and weapon prefabs and passes them to BuildHero, which replaces
	/// the placeholder body. The callback then gets the shell object, since the Hero component sits
	/// on the shell.
	/// </summary>
	private void BuildHeroAsset(){
		// if model is null; skip the build queue
		if(curBuildInfo.heroModel == null){
			Debug.Log("Build Hero["+curBuildInfo.heroId+"] Fail. Model has been Destroied!!");
			OnAvatarBuildOver();
			return;
		}	
		Debug.Log(">>> Build HeroAsset: " + curBuildInfo.heroId);
		
		GameObject body = GetObjectInstance(curBuildInfo.heroSrcName);
		GameObject weapon = GetObjectInstance(curBuildInfo.weaponSrcName);	
		
		BuildHero(body, weapon, curBuildInfo.heroModel, curBuildInfo.outlineSize);
		
		if(curBuildInfo.onBuildOver != null){
			curBuildInfo.onBuildOver(curBuildInfo.heroModel.gameObject);
		}
		
		OnAvatarBuildOver();
	}
	
	private void BuildPrincessAsset(){
		
		// if model is null; skip the build queue
		if(curBuildInfo.princessModel == null){
			Debug.Log("Build Princess["+curBuildInfo.princessId+"] Fail. Model has been Destroyed!!");
			OnAvatarBuildOver();
			return;
		}
		
		Debug.Log(">>> Build Princess Asset: " + curBuildInfo.princessId);
		
		GameObject body = GetObjectInstance(curBuildInfo.princessSrcName);
		
		BuildPrincess(body, curBuildInfo.princessModel, curBuildInfo.outlineSize);
		
		if(curBuildInfo.onBuildOver != null){
			curBuildInfo.onBuildOver(curBuildInfo.princessModel.gameObject);
		}
		
		OnAvatarBuildOver();
	}
	#endregion

	#region HeroAvatar
	public GameObject CreateHeroAvatar(int heroId, int weaponId, float outLine)
	{
		return CreateHeroAvatar(heroId, weaponId, null, outLine);
	}
	
	// 1. Get UnitShell
	// 2. Create Hero Unit ans Attach to UnitShell
	// 3. Check Hero and Weapon
	// 4. Build Asset or add to Queue to Build
	// 5. Add Collider
	
	public GameObject CreateHeroAvatar(int heroId, int weaponId, OnAvatarBuildOverHandler callback = null, float outLine = OUTLINE_SIZE_HERO_AVATAR){
		// 1. Get UnitShell
		GameObject root = GetUnitShell();
		root.tag = "hero";
		
		// 5. Add Collider
		BoxCollider collider = root.GetComponent<BoxCollider>();
		if(collider == null){
			collider = root.AddComponent<BoxCollider>();
		}		
		collider.center = new Vector3(0.05f, 0.28f, 0);
		collider.size = new Vector3(0.4f, 0.6f, 0);
		
		collider.isTrigger = false;
		
		
		// 2. Create Hero Unit and Attach to UnitShell
		Hero model = root.AddComponent<Hero>();
		model.heroId = heroId;
		
		model.initState = (int)HeroActFSM.States.Avatar;
		
		root.name = "Hero_"+heroId;
		
		// 3. Check Hero and Weapon
		GameObject body;
		// Both prefabs must already be in sourceLib for an immediate build. If either is missing,
		// the whole hero goes through the queue, and callback runs later with the same shell that
		// this method returns.
		bool isHeroExist = isSourceExist(heroId.ToString());
		bool isWeaponExist =  isSourceExist(weaponId.ToString());
		
		if(isHeroExist && isWeaponExist){	
			body = GetObjectInstance(heroId.ToString());	
			GameObject weapon = GetObjectInstance(weaponId.ToString());	

			BuildHero(body, weapon, model, outLine);	
	
			if(callback != null){
				callback(root);
			}
		}
		else{
			body = new GameObject("Body");
			
			// add bodyObject before get avatar
			BuildHero(body, null, model, outLine);
			
			BuildInfoVO buildVo = GetHeroBuidleInfo(heroId, weaponId, model);
			buildVo.onBuildOver = callback;
			buildVo.outlineSize = outLine;
			
			AddQueue(buildVo);
		}
		
		return root;
	}
	
	/// <summary>
	/// Keeps the old body's local rotation, destroys that body, and installs the new one under the
	/// model with unit scale and zero position. Play("Stop") and then Play("Idle") run only when
	/// the body has an Animation component. A null body leaves the model unchanged.
	/// </summary>
	private void BuildHero(GameObject body, GameObject weapon, Hero model, float outLine){
		if(body == null){
			Debug.Log("Can't Find Body Object: "+model);
			return;
		}
		
		Quaternion rot = new Quaternion();
		if(model.bodyObject != null){
			rot = model.bodyObject.transform.localRotation;
			
			Destroy(model.bodyObject);
		}
		
		body.name = "Body";
		model.bodyObject = body;
		
		if(body.animation != null){
			body.animation.Play("Stop");
		}
		
		// attach weapon before parenting the body
		if(weapon != null){
			UFactory.BindWeaponToHero(model, weapon);
		}
		
		body.transform.parent = model.transform;
		body.transform.localRotation = rot;
		
		body.transform.localScale = Vector3.one;
		body.transform.localPosition = Vector3.zero;
		
		
		UFactory.SetHeroOutLine(body, outLine);
		
		if(body.animation != null){
			body.animation.Play("Idle");
		}
	}
	#endregion	
	
	#region PrincessAvatar
	// OUTLINE_SIZE_HERO_AVATAR for Princess also
	public GameObject CreatePrincessAvatar(int princessId, float outLine){
		return CreatePrincessAvatar(princessId, null, outLine);
	}
	
	/// <summary>
	/// Follows the same two paths as CreateHeroAvatar with a single princess prefab. The
	/// placeholder body also goes through BuildPrincess, so it is parented and outlined before the
	/// real one arrives.
	/// </summary>
	public GameObject CreatePrincessAvatar(int princessId, OnAvatarBuildOverHandler callback = null, float outLine = OUTLINE_SIZE_HERO_AVATAR){
		// 1. Get UnitShell
		GameObject root = GetUnitShell();
		
		// 5. Add Collider
		BoxCollider collider = root.GetComponent<BoxCollider>();
		if(collider == null){
			collider = root.AddComponent<BoxCollider>();
		}		
		collider.center = new Vector3(0.05f, 0.28f, 0);
		collider.size = new Vector3(0.4f, 0.6f, 0);
		
		collider.isTrigger = false;
		
		
		// 2. Create Princess Unit and Attach to UnitShell
		Queen model = root.AddComponent<Queen>();
		model.queenId = princessId;
		
		model.initState = 1;
			
		// 3. Check Princess
		GameObject body;
		if(isSourceExist(princessId.ToString())){
			body = GetObjectInstance(princessId.ToString());		

			BuildPrincess(body, model, outLine);				

			if(callback != null){
				callback(root);
			}
		}
		else{
			body = new GameObject("Body");
			
			BuildInfoVO buildVo = GetPrincessBuildInfo(princessId, model);
			buildVo.onBuildOver = callback;
			buildVo.outlineSize = outLine;
			
			// add bodyObject before get avatar
			BuildPrincess(body, model, outLine);
			
			AddQueue(buildVo);
		}
		
		return root;
	}
	
	/// <summary>
	/// Puts body under the model in place of any earlier body, keeps that body's local rotation,
	/// and applies the outline with the same UFactory call used for heroes.
	/// </summary>
	private void BuildPrincess(GameObject body, Queen model, float outLine){
		Quaternion rot = new Quaternion();
		if(model.bodyObject != null){
			rot = model.bodyObject.transform.localRotation;
			
			Destroy(model.bodyObject);
		}
							
		model.bodyObject = body;
		
		body.name = "Body";
		body.transform.parent = model.transform;
		body.transform.localRotation = rot;
		
		body.transform.localScale = Vector3.one;
		body.transform.localPosition = Vector3.zero;
		
		UFactory.SetHeroOutLine(body, outLine);
	}
	#endregion
}
