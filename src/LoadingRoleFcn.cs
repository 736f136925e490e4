/*
 * Switches which numbered child under the "Body" transform of each of the five assigned characters
 * is visible. The Round and Finish entry points pass a number, and ShowExp activates the direct
 * child whose name matches it and deactivates every other child.
 */
using UnityEngine;

public class LoadingRoleFcn : MonoBehaviour {
    
    public GameObject hero1Object;
    public GameObject hero2Object;
    public GameObject hero3Object;
    public GameObject monster1Object;
    public GameObject monster2Object;

    void Start()
    {

    }

    public void Round1()
    {
        ShowExp(1);
    }

    public void Round2()
    {
        ShowExp(2);
    }

    public void Round3()
    {
        ShowExp(3);
    }

    public void Round4()
    {
        ShowExp(4);
    }

    /// <summary>
    /// Passes 0, so only children named "0" stay active; a Body without such a child ends up fully
    /// hidden.
    /// </summary>
    public void Finish()
    {
        ShowExp(0);
    }

    public void ShowExp(int round)
    {
        ShowExp(this.hero1Object, round);
        ShowExp(this.hero2Object, round);
        ShowExp(this.hero3Object, round);
        ShowExp(this.monster1Object, round);
        ShowExp(this.monster2Object, round);
    }

    public void ShowExp(GameObject target, int round)
    {
        Transform body = target.transform.FindChild("Body");
        if(body != null && body.childCount > 0)
        {
            for(int i=0; i<body.childCount; i++)
            {
                Transform child = body.GetChild(i);
                // The comparison is by exact name text, so round 3 matches a child named "3" but
                // not "03" or "Round3".
                if(child.name == round.ToString())
                {
                    child.gameObject.SetActive(true);
                }
                else
                {
                    child.gameObject.SetActive(false);
                }
            }
        }
    }
}
