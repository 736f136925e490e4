/*
 * Inspector settings read by MonsterDisplayEntrance: the boot host choice, an optional local
 * prefab, and the shown monster's id, position, level, attack, hit points and scale.
 */
using UnityEngine;

public class MonsterDisplayConfig : MonoBehaviour {
	
	public bool isBoss;
	
	public enum BootType{
		Local,
		Local_Eric,
		Home_Eric
	}
	
	public BootType bootType;
	public bool useLocalMonster;
	public GameObject localMonster;
	public int monsterId = 3112;
	public Vector3 startPos = new Vector3( 1.6f, -7.6f, -10 );
	public int level = 20;
	public int ap = 200;
	public int hp = 6000;
	public float scale = 1.0f;
}
