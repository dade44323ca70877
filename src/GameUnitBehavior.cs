/*
 * Component that holds a GameUnit reference on a GameObject.
 */
using UnityEngine;

public class GameUnitBehavior : MonoBehaviour
{
    public GameUnit unit;
}
