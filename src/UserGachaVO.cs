/*
 * Plain record of one gacha result: index, type, target id, value and star.
 */
using UnityEngine;

public class UserGachaVO {
    public int index;
    public int type;
    public int target_id;
    public int value;
    public int star;
}
