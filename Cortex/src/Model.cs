/*
 * Describes 3D models that are drawn as many placed copies and can optionally be driven by an
 * external "brain" class. CortexModel owns one loaded XNA Model and a ModelData holding its
 * instances, sounds and timing. Initialize must run first: it fixes the frame rate and, for AI
 * models, binds the brain. Load then fetches the mesh and audio banks. Each frame, Update hands
 * the game time to the brain's Think method through the shared ModelData, and Draw renders every
 * visible instance that the current camera can see.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Cortex
{
    public class ModelInstance
    {
        public bool bVisible = true;

        public Vector3  position    = Vector3.Zero;
        public Vector3  rotation    = Vector3.Zero;
        public float    scale       = 1;

        public string sID;

        public int nFramesPerSec    = 60;
        public float fTotalElapsedTime  = 0;
        public float fTimePerFrame      = 1 / 60.0f;

        public int nValue;
        public int nHealth;

        /// <summary>
        /// Adds the elapsed seconds to a running total and reports true once that total passes one
        /// frame period, keeping the remainder. With a period of 1/60 (about 0.0167) and calls of
        /// 0.01, the first call gives 0.01 and false, and the second gives 0.02 and true, leaving
        /// about 0.0033. Only one period is taken off per call.
        /// </summary>
        public bool TimeToUpdate(float TotalSeconds)
        {
            fTotalElapsedTime += TotalSeconds;
            if (fTotalElapsedTime > fTimePerFrame)
            {
                fTotalElapsedTime -= fTimePerFrame;
                return true;
            }
            else
                return false;
        }
    }

    /// <summary>
    /// State shared with the brain, which receives this object by reference in Think, so its
    /// changes show up here.
    /// </summary>
    public class ModelData
    {
        public bool bAI = false;

        public GameTime gameTime;
        public string sID;

        public List<CortexSound> sounds = new List<CortexSound>();

        public int nFramesPerSec = 0;
        public float fTimePerFrame;

        public List<ModelInstance> instances = new List<ModelInstance>();

        public int nInstanceCount = 0;
        public int nLastInstanceID = -1;

    }

    public class CortexModel
    {
        public string       sAsset;
        public Model        model       = null;
        public ModelData    data        = new ModelData();

        private Type        SpriteBrain;
        private object      oBrain;
        MethodInfo          ThinkMethInfo;
        object[]            Params;

        public void Initialize()
        {
            // A zero rate would divide by zero below, so it becomes 1, giving a one-second period;
            // a rate of 30 gives about 0.0333.
            if (data.nFramesPerSec == 0)
                data.nFramesPerSec = 1;

            data.fTimePerFrame = 1 / (float)data.nFramesPerSec;

            if (data.bAI == true)
                ImplantBrain();
        }

        private void ImplantBrain()
        {
            // The brain type is named from sID plus ".Brains"; passing true to GetType makes a
            // missing type throw here.
            Assembly    assembly    = Assembly.LoadFrom("Neuron.dll");
            string      sBrainPath  = data.sID + ".Brains";

            SpriteBrain     = assembly.GetType(sBrainPath,true);
            oBrain          = Activator.CreateInstance(SpriteBrain);

            Type[] pTypes       = new Type[1];

            // The trailing "&" asks for ModelData passed by reference, so only a Think overload
            // with a ref ModelData parameter is bound.
            pTypes.SetValue(Type.GetType("Cortex.ModelData&"),0);
            ThinkMethInfo       = SpriteBrain.GetMethod("Think",pTypes);
            Params              = new object[1];

            Params.SetValue(data,0);
        }

        public void Load(ref ContentManager Content)
        {
            model = Content.Load<Model>(sAsset);

            // Each sound's sID names its bank files, so sID "laser" opens Content\Audio\laser.xwb
            // and laser.xsb.
            for (int i = 0; i < data.sounds.Count; i++)
            {
                data.sounds[i].CortexWaveBank = new WaveBank(CortexGlobals.audio, @"Content\Audio\" + data.sounds[i].sID + ".xwb");
                data.sounds[i].CortexSoundBank = new SoundBank(CortexGlobals.audio, @"Content\Audio\" + data.sounds[i].sID + ".xsb");
            }
        }

        public void Draw()
        {
            for (int nModel = 0; nModel < data.instances.Count; nModel++)
            {
                if(data.instances[nModel].bVisible == true)
                {
                    // Bone transforms are fetched again for each visible instance.
                    Matrix[] transforms = new Matrix[model.Bones.Count];
                    model.CopyAbsoluteBoneTransformsTo(transforms);

                    for (int nMesh = 0; nMesh < model.Meshes.Count; nMesh++)
                    {
                        // XNA multiplies row vectors, so a vertex is placed by its bone first,
                        // then turned by yaw (Y), pitch (X) and roll (Z), then scaled, then moved
                        // to the instance position.
                        Matrix world =
                                transforms[model.Meshes[nMesh].ParentBone.Index] *
                                Matrix.CreateFromYawPitchRoll(data.instances[nModel].rotation.Y,
                                data.instances[nModel].rotation.X,
                                data.instances[nModel].rotation.Z) *
                                Matrix.CreateScale(data.instances[nModel].scale) *
                                Matrix.CreateTranslation(data.instances[nModel].position);

                        if (InView(model.Meshes[nMesh].BoundingSphere, world))
                        {
                            for (int i = 0; i < model.Meshes[nMesh].Effects.Count; i++)
                            {
                                // The cast throws if a mesh uses an effect other than BasicEffect.
                                BasicEffect effect = (BasicEffect)model.Meshes[nMesh].Effects[i];
                                
                                effect.EnableDefaultLighting();
                                effect.PreferPerPixelLighting = true;

                                effect.World = world;

                                // View and projection come from whichever camera nCurCamera
                                // selects when Draw runs.
                                effect.View = CortexGlobals.Cameras[CortexGlobals.nCurCamera].data.cameraViewMatrix;
                                effect.Projection = CortexGlobals.Cameras[CortexGlobals.nCurCamera].data.cameraProjectionMatrix;                                
                            }

                            model.Meshes[nMesh].Draw();
                        }
                    }
                }

            }
        }

        /// <summary>
        /// A mesh's bounding sphere is given in the model's own space; it is moved by the
        /// instance's world matrix before it is tested against the current camera's view, so an
        /// instance is culled where it stands and not where the model's origin is.
        /// </summary>
        public static bool InView(BoundingSphere meshSphere, Matrix world)
        {
            return CortexGlobals.Cameras[CortexGlobals.nCurCamera].data.viewFrustum.Intersects(meshSphere.Transform(world));
        }

        public void Update(GameTime gameTime)
        {
            // Storing the time first lets Think read the current frame's GameTime through data.
            data.gameTime = gameTime;

            if (data.bAI)
            {
                ThinkMethInfo.Invoke(oBrain, Params);
            }
        }
    }
}
