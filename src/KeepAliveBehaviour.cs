/*
 * Empty subclass of KeepAliveAbstractBehaviour that requires a QCARBehaviour on its object.
 */
using UnityEngine;

[RequireComponent(typeof (QCARBehaviour))]
public class KeepAliveBehaviour : KeepAliveAbstractBehaviour
{
}
