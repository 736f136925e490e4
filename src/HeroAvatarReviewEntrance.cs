/*
 * After the boot loader finishes, lays out ten hero avatars in a row and hooks the avatar
 * builder's queue-done handler. Once the builder reports, the avatars are removed two seconds
 * later. Start passes the server URL to Config and starts the boot load. Its callback runs
 * TestLoadHeroQueue, which fills heroList and hooks OnHeroBuildOver. That handler's delayed Invoke
 * then drives DestroyAllHeroes over the same heroList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroAvatarReviewEntrance : MonoBehaviour {
	public CustomBootLoader bootLoader;
	// The test server's base URL ("http://host:port/"); when set, Config.ServerUrl takes it in place of the fixed hosts.
	public string serverUrl;
	private BattleResourceManager resManager;
	private List<GameObject> heroList;
	private string[] bootLoadList = new string[]{
		"bundle_hero_1",
		"bundle_hero_2",
		"bundle_hero_3",
		"bundle_hero_4",
		"bundle_hero_5",
		"bundle_hero_6",
		"bundle_hero_7",
		"bundle_hero_8",
		"bundle_hero_9",
		"bundle_hero_10",
		"bundle_hero_11"
	};
	// Use this for initialization
	void Start () {
		// Set before StartBootLoad so the boot load already sees this URL.
		Config.ServerUrl = serverUrl;
		bootLoader.StartBootLoad(new CustomBootLoader.OnBootLoadOverHandle(OnBootLoadOver));
	}
	
	private void OnBootLoadOver( bool success ){
		Debug.Log ("-----------------Load Over-------------");
		// The resource manager is fetched only after boot loading ends, whatever the success flag.
		resManager = BattleResourceManager.Instance;
		Debug.Log ("ResManger: " + resManager);
		TestLoadHeroQueue ();
	}
	
	private IEnumerator TestHeroLoad(){
		int i = 0;
		int ln = 10;
		while ( i < ln ){
			int heroId = 1000 + i + 1;
			int wpId = 1001001 + 10000 * (i+1);
			
			Debug.Log ("--------------  Create Hero --------------");
			Debug.Log ("HeroID: " + heroId );
			Debug.Log ("WpID: " + wpId );
			
			GameObject heroObj = resManager.CreateHero( heroId, wpId ).gameObject;
			heroObj.name = "Hero[" + heroId + "]";
			heroObj.GetComponent<Hero>().SetBodyDirection( Role.Direction.Right );
			
			float dx = -5 + i;
			
			heroObj.transform.localPosition = new Vector3( dx, 1, 0 );
			heroObj.transform.localRotation = Quaternion.Euler( new Vector3( 0, 30, 0 ) );
			i ++;
			
			yield return null;
		}
		Debug.Log ("-------All Hero Object Created Over -----------");
	}
	
	private void TestFunc(){
		GameObject cube = GameObject.Find( "TestCube" );
		if ( cube != null ){
			Debug.Log (">>>> Cube: " + cube );
			Debug.Log ("Material: " + cube.renderer.material );
			Debug.Log ("Material Count : " + cube.renderer.materials.Length );
		}
	}
	
	private void TestLoadHeroQueue(){
		// A new list on each call; DestroyAllHeroes later walks exactly the avatars added here.
		heroList = new List<GameObject>();
		int i = 0;
		int ln = 10;
		while ( i < ln ){
			
			// Worked example: i = 0 gives hero 1001 with weapon 1011001, and i = 9 gives hero 1010
			// with weapon 1101001. Hero ids step by 1 and weapon ids by 10000.
			int heroId = 1000 + i + 1;
			int wpId = 1001001 + 10000 * (i+1);
			
			GameObject heroObj = UFactory.CreateHeroAvatar( heroId, wpId );
			heroObj.name = "Hero[" + heroId + "]";
			heroObj.GetComponent<Hero>().SetBodyDirection( Role.Direction.Right );
			
			// Avatars sit one unit apart along x, from -5 for the first to 4 for the tenth, all at
			// height 1 and turned 30 degrees about y.
			float dx = -5 + i;
			heroObj.transform.localPosition = new Vector3( dx, 1, 0 );
			heroObj.transform.localRotation = Quaternion.Euler( new Vector3( 0, 30, 0 ) );
			i ++;
			heroList.Add( heroObj );
		}
		Debug.Log ("-------All Hero Object Created Over -----------");
		// The handler is attached after all ten avatars have been requested from UFactory.
		HeroAvatarBuilder.Instance.onQueueBuildOver = new HeroAvatarBuilder.OnQueueBuildOverHandler( OnHeroBuildOver );
	}
	
	private void OnHeroBuildOver( int num ){
		// A positive count is logged as failed loads; either way removal is scheduled.
		if ( num > 0 ){
			Debug.Log ("Load Error Num: " + num );
		}
		// Invoke looks the method up by name, so renaming DestroyAllHeroes means changing this
		// string too.
		Invoke( "DestroyAllHeroes", 2.0f );
	}
	
	private void DestroyAllHeroes(){
		for( int i = 0, ln = heroList.Count; i < ln; i ++ ){
			Destroy( heroList[i] );
		}
		// Called after the Destroy calls so assets the heroes held can be released.
		Resources.UnloadUnusedAssets();
		
		Debug.Log ("--------------All Destroied---------------");
	}
}
