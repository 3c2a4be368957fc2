/*
 * Holds the resource name an image reads its texture path from.
 */
using System;
using UnityEngine;

namespace TORRALIN.Unity
{
    public class Image : MonoBehaviour
    {
        public String FileName
        {
            get;
            set;
        }
    }
}
