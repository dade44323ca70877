/*
 * Empty MonoBehaviour with no fields or methods; adding it to a GameObject changes nothing.
 */
using UnityEngine;

public class GameSessionViewer : MonoBehaviour
{

}
