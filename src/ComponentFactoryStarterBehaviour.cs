/*
 * On Awake, stores a new VuforiaBehaviourComponentFactory in BehaviourComponentFactory.Instance,
 * replacing any earlier value.
 */
using UnityEngine;

public class ComponentFactoryStarterBehaviour : MonoBehaviour
{
    void Awake()
    {
        BehaviourComponentFactory.Instance = new VuforiaBehaviourComponentFactory ();
    }
}
