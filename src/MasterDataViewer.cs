/*
 * MonoBehaviour with an empty body, so it has no behaviour or data of its own.
 */
using UnityEngine;

public class MasterDataViewer : MonoBehaviour
{

}
