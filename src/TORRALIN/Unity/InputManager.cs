/*
 * Polls the left mouse button once per frame, reduces it to one Action, and for each collected
 * camera ray-casts the pointer into that camera's layer, sending Unity messages to the chosen
 * object. The object hit on press is kept in InitialObject so that later frames can tell drags and
 * clicks from mere crossings. All state is static, so other scripts read the latest pointer data,
 * timers and hit without holding a reference to the component.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TORRALIN.Unity {
    public class InputManager : MonoBehaviour {
        public enum Action { None, Press, Move, Release }

        private const SendMessageOptions ReceiverNotRequired = SendMessageOptions.DontRequireReceiver;

        /// <summary>
        /// Filled once in Start, so cameras of entities created later are never ray-cast.
        /// </summary>
        private List<Camera> CameraList;

        public static Action CurrentAction { get; private set; }
        public static bool Pressed { get; private set; }
        public static bool Stationary { get; private set; }
        /// <summary>
        /// During an action frame TimePressed grows by the frame's delta time and TimeReleased is
        /// zero; on idle or debug frames it is the other way round.
        /// </summary>
        public static float TimeReleased, TimePressed;
        public static Vector2 RawPosition, LastPosition, InitialPosition;
        public static GameObject InitialObject;
        public static RaycastHit Hit { get; private set; }
        public static Vector3 HitPosition { get; private set; }

        private void Start () {
            CameraList = new List<Camera>();
            Model.Root.Instance.Update(false);
            foreach (Model.Environment environment in Model.Root.Instance.Environments) {
                foreach (Model.Entity entity in environment.Entities) {
                    if (entity.Name.StartsWith("User Presence"))
                        CameraList.Add(((Element)entity.Representation).Existence.camera);
                }
            }
            Hit = new RaycastHit();
            TimeReleased = TimePressed = 0;
        }

        private void Update () {
            CurrentAction = Action.None;
            Stationary = false;
            LastPosition = RawPosition;
            // GetMouseButton is also true on the frame the button goes down, so Press must be
            // tested first; an up frame is neither down nor held, so Release is tested last.
            if (Input.GetMouseButtonDown(0))
                CurrentAction = Action.Press;
            else if (Input.GetMouseButton(0))
                CurrentAction = Action.Move;
            else if (Input.GetMouseButtonUp(0))
                CurrentAction = Action.Release;
            // Compared before RawPosition is overwritten, so Stationary means the pointer has not
            // moved since the previous frame.
            if (RawPosition == (Vector2)Input.mousePosition)
                Stationary = true;
            RawPosition = Input.mousePosition;
            if (CurrentAction == Action.None || DebugConsole.IsActivated()) { //no input or debug mode: no hit testing
               TimeReleased += Time.deltaTime;
                TimePressed = 0;
                return;
            } else {
                TimePressed += Time.deltaTime;
                TimeReleased = 0;
                // A new press forgets the object of the previous one, even over empty space.
                if (CurrentAction == Action.Press)
                    InitialObject = null;
                foreach (Camera camera in CameraList) {
                    Ray cameraRay = camera.ScreenPointToRay(RawPosition);
                    // Bit mask for the camera's own layer, e.g. layer 8 gives 2^8 = 256, so each
                    // camera only hits objects on its layer.
                    int layerMask = (int)Mathf.Pow(2, camera.gameObject.layer);
                    bool primaryTargetFound = false;
                    RaycastHit bestHit = new RaycastHit() { distance = Mathf.Infinity };
                    // A hit on a PrimaryTarget outranks every plain hit regardless of distance,
                    // and within the same kind the nearest wins; e.g. a plain collider at 1.0 and
                    // a PrimaryTarget at 3.0 yield the one at 3.0.
                    foreach (RaycastHit hit in Physics.RaycastAll(cameraRay, Mathf.Infinity, layerMask)) {
                        bool alwaysPrimaryHit = (hit.collider.gameObject.GetComponent<PrimaryTarget>() != null);
                        if (primaryTargetFound) {
                            if (alwaysPrimaryHit && hit.distance < bestHit.distance)
                                bestHit = hit;
                        } else {
                            if (alwaysPrimaryHit) {
                                primaryTargetFound = true;
                                bestHit = hit;
                            } else if (hit.distance < bestHit.distance)
                                bestHit = hit;
                        }
                    }
                    // A null collider means this camera's ray hit nothing, and Hit and HitPosition
                    // keep their earlier values.
                    if (bestHit.collider == null)
                        continue;
                    // Overwritten per camera, so with several cameras the last one that hits
                    // leaves its result here, and each camera that hits sends its own messages.
                    Hit = bestHit;
                    HitPosition = bestHit.point;
                    if (primaryTargetFound)
                        DebugConsole.DrawStar(Hit.point, 0.01f, 1, "red");
                    else
                        DebugConsole.DrawStar(Hit.point, 0.01f, 1, "white");
                    GameObject target = Hit.transform.gameObject;
                    switch (CurrentAction) {
                        case Action.Press:
                            target.SendMessage("OnPressed", Hit, ReceiverNotRequired);
                            InitialObject = target;
                            break;
                        case Action.Move:
                            target.SendMessage("OnCrossed", Hit, ReceiverNotRequired);
                            if (InitialObject == target)
                                target.SendMessage("OnDragged", Hit, ReceiverNotRequired);
                            break;
                        case Action.Release:
                            target.SendMessage("OnReleased", Hit, ReceiverNotRequired);
                            if (InitialObject == target)
                                target.SendMessage("OnClicked", Hit, ReceiverNotRequired);
                            break;
                    }
                }
                // Sent on every release that follows a press that hit something, whether or not
                // the release landed on the same object; InitialObject is cleared only on the next
                // press.
                if (CurrentAction == Action.Release && InitialObject != null)  {
                    InitialObject.SendMessage("OnReleasedWithoutPressing", Hit, ReceiverNotRequired);
                }
            }
        }

        /// <summary>
        /// An empty marker: if a collider's object carries a subclass of it, that hit wins the ray
        /// selection in Update.
        /// </summary>
        public abstract class PrimaryTarget : MonoBehaviour { }

        public static void RecordSound(string name, int length) {
            AudioClip audioClip = Microphone.Start(Microphone.devices[0], false, length, 11025);
            OutputManager.AddSound(name, audioClip);
        }


    }
}
