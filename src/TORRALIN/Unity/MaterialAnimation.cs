/*
 * Scrolls the renderer's main texture offset by Speed per second each frame, skipping frames while
 * the renderer is disabled.
 */
using UnityEngine;

namespace TORRALIN.Unity
{
    public class MaterialAnimation : MonoBehaviour
    {
        public Vector2 Speed;
        void LateUpdate()
        {
            if (renderer.enabled == false)
                return;

		renderer.material.mainTextureOffset = new Vector2(renderer.material.mainTextureOffset.x + 
								this.Speed.x*Time.deltaTime,
								renderer.material.mainTextureOffset.y + this.Speed.y*Time.deltaTime);	
        }
    }
}
