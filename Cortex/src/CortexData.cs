/*
 * Plain data classes: a player's function list with control flags, an audio zone pairing a music
 * name with area names, and camera settings with stored view and projection matrices. Player's two
 * methods switch availability of named entries in its function list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;

namespace Cortex
{
    public class Player
    {
        public FunctionList FuncList;
        public bool bCtrlActivated = false;
        public bool bPlaying = true;
        public bool bMenuControl = false;

        /// <summary>
        /// Scans every entry and sets bAvailable on each whose sFunction equals sName, so
        /// duplicates all change and no match changes nothing; FuncList must be assigned first,
        /// since the loop reads FuncList.Functions.
        /// </summary>
        public void EnableFunction(string sName)
        {
            for (int i = 0; i < FuncList.Functions.Count; i++)
                if (FuncList.Functions[i].sFunction == sName)
                    FuncList.Functions[i].bAvailable = true;
        }
        /// <summary>
        /// Same scan as EnableFunction, clearing bAvailable on each match.
        /// </summary>
        public void DisableFunction(string sName)
        {
            for (int i = 0; i < FuncList.Functions.Count; i++)
                if (FuncList.Functions[i].sFunction == sName)
                    FuncList.Functions[i].bAvailable = false;
        }
    }

    public class AudioZone
    {
        public string sMusic = "";
        /// <summary>
        /// Starts as an empty list, not null, so areas can be added at once.
        /// </summary>
        public List<string> sAreas = new List<string> { };
    }

    public class CameraData
    {
        public string sID;
        public Vector3 position = Vector3.Zero;
        public Vector3 target = Vector3.Zero;
        public Vector3 rotation = Vector3.Zero;
        public float fFov;
        public float fYonPlane;
        public float fHitherPlane;
        /// <summary>
        /// These matrices and the frustum are stored values; nothing in this class recomputes them
        /// when position, target or fFov change.
        /// </summary>
        public Matrix cameraViewMatrix;
        public Matrix cameraProjectionMatrix;
        /// <summary>
        /// Stays null until a frustum is assigned.
        /// </summary>
        public BoundingFrustum viewFrustum = null;
        public bool bAI = false;
    }
}
