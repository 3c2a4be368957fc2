/*
 * Empty concrete subclass; every member is inherited from TextRecoAbstractBehaviour.
 */
using UnityEngine;

public class TextRecoBehaviour : TextRecoAbstractBehaviour
{
}
