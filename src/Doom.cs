using UnityEngine;

/// <summary>
/// Debug cheat of the battle screen: turned on, it deals every monster of the running battle a hit
/// that ends it, then turns itself off.
/// </summary>
public class Doom : UBehaviour
{
    private static Doom instance;

    public static Doom Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("Doom");
                go.SetActive(false);
                instance = go.AddComponent<Doom>();
            }
            return instance;
        }
    }

    void Update()
    {
        if (BattleController.Instance.monsterList != null)
        {
            foreach (GameObject obj in BattleController.Instance.monsterList.ToArray())
            {
                Monster monster = obj != null ? obj.GetComponent<Monster>() : null;
                if (monster != null && monster.remainingHp > 0)
                {
                    AttackDamageVO dmg = new AttackDamageVO();
                    dmg.hitValue = monster.remainingHp + monster.defenseValue;
                    dmg.hitSourcePos = monster.transform.position;
                    monster.Hurt(dmg);
                }
            }
        }
        Active = false;
    }
}
