/*
 * Shows one monster for inspection. Start points MainOffline at the boot URL the config picks and
 * runs its start-up chain. OnInitComplete then builds the monster either from a prefab set in the
 * config or from the asset bundle its id maps to. InitScene makes a temporary user record if none
 * exists, starts audio and places the monster with the config's stats through
 * UnitDisplayController. GUI buttons then make it attack, take a 1-point hit or die. A death
 * rebuilds the scene half a second later through OnInitComplete.
 */
using UnityEngine;

/// <summary>
/// Monster display entrance.
/// 1.Load Monster Bundle
/// 2.Init Position
/// 3.Add Monster to Position
/// 4.Control Model Action
/// </summary>
public class MonsterDisplayEntrance : MonoBehaviour {
	
	public const string Bundle_Monster_1_Name = "bundle_monster_1";
	public const string Bundle_Monster_2_Name = "bundle_monster_2";
	public const string Bundle_Monster_3_Name = "bundle_monster_3";
	public const string Bundle_Monster_4_Name = "bundle_monster_4";
	public const string Bundle_Monster_5_Name = "bundle_monster_5";
	public const string Bundle_Monster_Lizard_Name = "bundle_monster_lizard";
	public const string Bundle_Monster_Elephant_Name = "bundle_monster_elephant";
	public const string Bundle_Monster_Alpaca_Name = "bundle_monster_alpaca";
	public const string Bundle_Monster_Horse_Name = "bundle_monster_horse";
	public const string Bundle_Monster_Chest_Name = "bundle_monster_chest";
	
	public const string Bundle_Hero_name = "bundle_hero";
	public const string Bundle_Weapon_name = "bundle_weapon";
	
	public const string bootURL_Home_Eric = "http://203.0.113.11:9999/pp/bootConfig.txt";
	public const string bootURL_Local_Eric = "http://203.0.113.10:9999/pp/bootConfig.txt";
	public const string bootURL_Local = "http://203.0.113.12/journey_ios_a/api/checkVersion.php?platform=1";
	
	public string gameVersion = "0.8.6";
	private BundleLoader loader;
	private BundleManager bundleManager;
	private BattleResourceManager resManager;
	private int monsterId;
	private Monster hostMonster;
	private bool isSceneReady;

	public MonsterDisplayConfig config;
	public UnitDisplayController controller;
	// The test server's base URL ("http://host:port/"); when set, Config.ServerUrl takes it in place of the fixed hosts.
	public string serverUrl;
	
	// Use this for initialization
	void Start () {
		Config.ServerUrl = serverUrl;
		isSceneReady = false;
		Config.GameVersion = gameVersion;
		bundleManager = BundleManager.Instance;
		resManager = BattleResourceManager.Instance;
		// Each boot type picks one of the three boot URL constants; any other value leaves
		// MainOffline.BootURL unchanged.
		switch ( config.bootType ){
		case MonsterDisplayConfig.BootType.Local: MainOffline.Instance.BootURL = bootURL_Local; break;
		case MonsterDisplayConfig.BootType.Local_Eric: MainOffline.Instance.BootURL = bootURL_Local_Eric; break;
		case MonsterDisplayConfig.BootType.Home_Eric: MainOffline.Instance.BootURL = bootURL_Home_Eric; break;
		}
		MainOffline.Instance.Init( OnInitComplete );
	}

	private void OnInitComplete( bool success ){
		monsterId = config.monsterId;
		// The local prefab is used only when the flag is set and a prefab is assigned; otherwise
		// the monster comes from the bundle its id maps to.
		if ( config.useLocalMonster && config.localMonster != null ){
			hostMonster = CreateMonsterByLocal( monsterId, config.localMonster );
			hostMonster.name = "Monster_" + monsterId;
			InitScene();
		} else {
			string bundleName = GetBundleNameById( monsterId );
			// The bundle's source and version come from the boot data MainOffline loaded, so this
			// must run after Init completes.
			BundleInfoVO info = Global.BootData.GetBundleInfoByName( bundleName );
			Debug.Log ("Monster BundleName: " + bundleName + " type: " + info.pirority + "\n" + info.src );
			loader = BundleLoader.GetLoader( string.Empty );
			loader.LoadBundle( info.src, info.version, OnMonsterBundleLoaded );
		}
	}
	
	private void OnMonsterBundleLoaded( BundleLoader.LoadInfo loadInfo ){
		// A nonzero code only logs. isSceneReady stays false, so no GUI buttons appear.
		if ( loadInfo.code == 0 ){
			Debug.Log ("--------- All Assets Loaded ----------");
			hostMonster = CreateMonsterByBundle( monsterId, loadInfo.bundle );
			InitScene();
		} else {
			Debug.Log ("Load Bundle Error: " + loadInfo.code );
		}
	}
	
	private void InitScene(){
		//初始化临时账户
		if ( Global.UserData == null ){
			// Reached only when no user data exists; an existing record keeps its settings and is
			// only logged.
			UserDataVO vo = new UserDataVO();
			Global.UserData = vo;
			vo.local_data = new LocalUserData();
			vo.local_data.openSoundEffect = 1;
	    } else {
			Debug.Log ("Sound effect: " + Global.UserData.local_data.openSoundEffect );
		}
		AudioController.Instance.Init();
		InitHostMonster();
		// Set last, after the monster is placed, so OnGUI draws buttons only once hostMonster is
		// ready.
		isSceneReady = true;
	}
	
	private void InitHostMonster(){
		// Total and remaining hit points both start at config.hp, so every rebuild begins at full
		// health.
		hostMonster.remainingHp = hostMonster.totalHp = config.hp;
		hostMonster.attackValue = config.ap;
		hostMonster.effectsLayer = controller.effectLayer;
		hostMonster.monsterId = monsterId;
		hostMonster.level = config.level;
		hostMonster.SetScale( config.scale );
		// AddMonster parents the monster under the monster container at startPos, raised if it
		// flies.
		controller.AddMonster( hostMonster, config.startPos );
		// onRoleDead leads to OnMonsterDead, which schedules the reset.
		hostMonster.onActionEnd = OnMonsterActionEnd;
		hostMonster.onRoleDead = OnMonsterDead;
	}
	
	private Monster CreateMonsterByBundle( int monsterId, AssetBundle bundle ){
		CfgMonsterVO vo = new CfgMonsterVO();
		vo.MonsterId = monsterId;
		vo.Level = config.level;
		vo.Scale = config.scale;
		// Assets in the bundle are named by monster id; for example id 3112 loads the asset named
		// "3112".
		Object src = bundle.Load( monsterId.ToString(), typeof( GameObject ) );
		if ( src == null ){
			Debug.Log ("Can't Find Monster[" + monsterId + "] from " + bundle );
			return null;
		}
		GameObject obj = Instantiate( src ) as GameObject;
		Monster m = obj.AddComponent<Monster>();
		m.cfgMonsterVO = vo;
		UFactory.SetMonsterOutline( obj );
		// Unload(false) releases the bundle's own data but keeps the instantiated monster and the
		// assets it uses. Each reset therefore loads the bundle again.
		bundle.Unload( false );
		return m;
	}
	
	private Monster CreateMonsterByLocal( int monsterId, GameObject src ){
		CfgMonsterVO vo = new CfgMonsterVO();
		vo.MonsterId = monsterId;
		vo.Level = config.level;
		vo.Scale = config.scale;
		// Deactivating the source makes the clone start inactive. Only the clone is then
		// activated, so the source prefab object stays inactive after the first build.
		src.SetActive( false );
		GameObject obj = GameObject.Instantiate( src ) as GameObject;
		obj.SetActive( true );
		Monster m = obj.AddComponent<Monster>();
		m.cfgMonsterVO = vo;
		UFactory.SetMonsterOutline( obj );
		return m;
	}
	
	private void OnGUI(){
		if ( isSceneReady ){
			// Buttons stack down from (10, 10), each 100 by 60 with a 10-pixel gap, so they sit at
			// y = 10, 80 and 150.
			float bx = 10;
			float by = 10;
			float bw = 100;
			float bh = 60;
			float bdy = 10;
			if ( GUI.Button( new Rect( bx, by, bw, bh ), "Start Action") ){
				hostMonster.Attack();
			}
			by += ( bh + bdy );
			if ( GUI.Button( new Rect( bx, by, bw, bh ), "Get Hurt" ) ){
				AttackDamageVO vo = new AttackDamageVO();
				// A 1-point hit shows the hurt reaction without killing a monster at the default
				// 6000 hp.
				vo.hitValue = 1;
				hostMonster.Hurt( vo );
			}
			by += ( bh + bdy );
			if ( GUI.Button( new Rect( bx, by, bw, bh ), "Death" ) ){
				SetMonsterDeath();
			}
			by += ( bh + bdy );
		}
	}

	private void SetMonsterDeath(){
		AttackDamageVO vo = new AttackDamageVO();
		// The hit is far above any configured hp, so it forces death. Buttons are hidden at once
		// so they cannot be pressed during the pending reset.
		vo.hitValue = 9999999;
		hostMonster.Hurt( vo );
		isSceneReady = false;
	}
	
	private void ResetScene(){
		// Pending invokes and coroutines are stopped before Dispose. OnInitComplete then rebuilds
		// from config, reloading the bundle unless a local prefab is used.
		hostMonster.CancelInvoke();
		hostMonster.StopAllCoroutines();
		hostMonster.Dispose();
		hostMonster = null;
		OnInitComplete( true );
	}
	
	private void OnMonsterActionEnd( GameObject target ){
		Debug.Log (">>> Action End");
	}
	
	private void OnLostHp( int value, bool isWP ){
	}
	
	private void OnMonsterDead( GameObject target ){
		// The reset runs half a second after death, found by method name.
		Invoke( "ResetScene", 0.5f );
	}
	
	/// <summary>
	/// Ranges are open below and closed above. 3001-3027 is bundle 1, 3028-3054 bundle 2, 3055-3081
	/// bundle 3 and 3082-3108 bundle 4. Then come chest 3109-3111, lizard 3112-3114, elephant
	/// 3115-3117, bundle 5 at 3118-3144, alpaca 3145-3147 and horse 3148-3150. Example: the default
	/// 3112 gives the lizard bundle; ids up to 3000 or above 3150 give null.
	/// </summary>
	private string GetBundleNameById( int monsterId ){
		if ( monsterId <= 3027 && monsterId > 3000 ){
			return Bundle_Monster_1_Name;
		} else if ( monsterId <= 3054 && monsterId > 3027 ) {
			return Bundle_Monster_2_Name;
		} else if ( monsterId <= 3081 && monsterId > 3054 ) {
			return Bundle_Monster_3_Name;
		} else if ( monsterId <= 3108 && monsterId > 3081 ) {
			return Bundle_Monster_4_Name;
		} else if ( monsterId <= 3111 && monsterId > 3108 ) {
			return Bundle_Monster_Chest_Name;
		} else if ( monsterId <= 3114 && monsterId > 3111 ) {
			return Bundle_Monster_Lizard_Name;
		} else if ( monsterId <= 3117 && monsterId > 3114 ) {
			return Bundle_Monster_Elephant_Name;
		} else if ( monsterId <= 3144 && monsterId > 3117 ) {
			return Bundle_Monster_5_Name;
		} else if ( monsterId <= 3147 && monsterId > 3144 ) {
			return Bundle_Monster_Alpaca_Name;
		} else if ( monsterId <= 3150 && monsterId >= 3148 ) {
			return Bundle_Monster_Horse_Name;
		}
		return null;
	}
	
	/// <summary>
	/// Applies the outline width to every skinned and plain mesh renderer under obj.
	/// GetComponentsInChildren includes obj itself.
	/// </summary>
	public void SetMonsterOutline( GameObject obj, float size ){
		SkinnedMeshRenderer[] renderers = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
		if ( renderers != null && renderers.Length > 0 ){
            for( int i = 0; i < renderers.Length; i ++ ){
                SetObjectOutLine( renderers[i].gameObject, size );
            }
        }
        MeshRenderer[] meshRenders = obj.GetComponentsInChildren<MeshRenderer>();
        if ( meshRenders != null && meshRenders.Length > 0 ){
            for( int i = 0; i < meshRenders.Length; i ++ ){
                SetObjectOutLine( meshRenders[i].gameObject, size );
            }
        }
    }
    
    public void SetObjectOutLine( GameObject obj, float value ){
        if ( obj.renderer != null && obj.renderer.material.shader != null ){
            // The shader is looked up by its own name and reassigned, so the material uses
            // whatever Shader.Find returns for that name before _Outline is set. Accessing
            // renderer.material gives this renderer its own material instance, so shared materials
            // are untouched.
            string shaderName = obj.renderer.material.shader.name;
            obj.renderer.material.shader = Shader.Find( shaderName );
            obj.renderer.material.SetFloat( "_Outline", value );
        }
    }
}
