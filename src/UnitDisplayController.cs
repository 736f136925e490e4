/*
 * Holds the display scene's camera, containers and effect layer. It parents heroes and monsters
 * under their containers at a given local position and keeps a list of each.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitDisplayController : MonoBehaviour {

	public Camera sceneCamera;
	public GameObject heroContainer;
	public GameObject monsterContainer;
	public GameObject effectLayer;

	public List<Hero> heroList;
	public List<Monster> monsterList;

	// Use this for initialization
	void Start () {
	
	}
	
	public void AddHero( Hero hero, Vector3 pos ){
		hero.gameObject.transform.parent = heroContainer.transform;
		hero.gameObject.transform.localPosition = pos;
		// Lists are created on first add if the inspector left them null.
		if ( heroList == null ) heroList = new List<Hero>();
		heroList.Add( hero );
	}
	
	public void AddMonster( Monster monster, Vector3 pos ){
		monster.gameObject.transform.parent = monsterContainer.transform;
		monster.gameObject.transform.localPosition = pos;
		if ( monster.isFlyingMonster ){
			// Flying monsters are placed 3.6 units higher; for example, the default start (1.6,
			// -7.6, -10) becomes (1.6, -4.0, -10).
			monster.gameObject.transform.localPosition = pos + new Vector3( 0, 3.6f, 0 );
		}
		if ( monsterList == null ) monsterList = new List<Monster>();
		monsterList.Add( monster );
	}
}
