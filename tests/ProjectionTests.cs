/*
 * Exercises the projection toolkit directly through LProjectee_Toolkit.ProjectManager.
 * SetProjectee picks a mesh object for a project type and layout, puts a texture on it and reports
 * a device type through LProjecteeManager.m_SeportDeviceCg. The statics CLProjecteeBase.m_left and
 * m_right point at the objects currently shown, and after each call the tests read their layers,
 * texture names and mesh UVs. Two further tests add components to a scene built by hand:
 * VrHalfPanoramaPlayer, which steps through type and picture pairs on a GUI click, and
 * SplitTex_test, which cuts a strip texture into the six faces of a skybox material.
 */
using System.IO;
using System.Linq;
using OBMENEX;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class ProjectionTests
    {
        static ILProjectee Manager { get { return LProjectee_Toolkit.ProjectManager; } }
        /// <summary>
        /// Textures are told apart only by name; 4x4 is enough because no pixels are read.
        /// </summary>
        static Texture2D Tex(string name) { return new Texture2D(4, 4) { name = name }; }
        static Vector2[] Uvs(GameObject obj) { return obj.GetComponent<MeshFilter>().mesh.uv; }

        [Fact]
        public void EachTypeShowsItsOwnMeshOnItsEyeLayers()
        {
            Scene.Register();
            var types = new[] { PROJECT_TYPE.SPHERE_360, PROJECT_TYPE.SPHERE_360_DUAL, PROJECT_TYPE.SPHERE_180, PROJECT_TYPE.SPHERE_180_DUAL,
                PROJECT_TYPE.CUBE, PROJECT_TYPE.CUBE_DUAL, PROJECT_TYPE.CYLINDER_360, PROJECT_TYPE.CYLINDER_360_DUAL,
                PROJECT_TYPE.PLANE, PROJECT_TYPE.PLANE_DUAL, PROJECT_TYPE.LiGuang_360, PROJECT_TYPE.LiGuang_360_Dual };
            var shown = new System.Collections.Generic.List<GameObject>();
            var lefts = new System.Collections.Generic.List<string>();
            var devices = new System.Collections.Generic.List<DEVICE_TYPE>();
            // Collects every device type reported while SetProjectee runs; the list is cleared for
            // each type, so Last is this type's report.
            LProjecteeManager.m_SeportDeviceCg.AddListener(devices.Add);
            foreach (PROJECT_TYPE type in types)
            {
                devices.Clear();
                Manager.SetProjectee(IMG_LAYOUT_FORMAT.NORMAL, type, Tex(type.ToString()));
                // Dual types end in either _DUAL or _Dual.
                bool dual = type.ToString().EndsWith("_DUAL") || type.ToString().EndsWith("_Dual");
                Assert.Equal(dual ? DEVICE_TYPE.VR_STAND_SCREEN : DEVICE_TYPE.NORMAL_SIMGLE_SCREEN, devices.Last());
                GameObject left = CLProjecteeBase.m_left;
                Assert.True(left.activeSelf);
                // Dual types put the left object on LeftView and the right object on RightView;
                // single types use Default.
                Assert.Equal(LayerMask.NameToLayer(dual ? "LeftView" : "Default"), left.layer);
                Assert.Equal(type.ToString(), Scene.ShownTexture(left).name);
                if (dual)
                {
                    Assert.True(CLProjecteeBase.m_right.activeSelf);
                    Assert.NotSame(left, CLProjecteeBase.m_right);
                    Assert.Equal(LayerMask.NameToLayer("RightView"), CLProjecteeBase.m_right.layer);
                    // Both eyes use meshes with the same vertex count.
                    Assert.Equal(left.GetComponent<MeshFilter>().sharedMesh.vertexCount, CLProjecteeBase.m_right.GetComponent<MeshFilter>().sharedMesh.vertexCount);
                }
                // Only what this type shows is active.
                foreach (GameObject old in shown)
                    if (old != left && !(dual && old == CLProjecteeBase.m_right))
                        Assert.False(old.activeSelf, type + " left " + old.name + " shown");
                lefts.Add(left.name);
                shown.Add(left);
                if (dual) shown.Add(CLProjecteeBase.m_right);
            }
            // Distinct keeps first-seen order; the twelve types yield only six left objects, so
            // several types reuse one, and both LiGuang types use Projectee_LiGuang.
            Assert.Equal(new[] { "Projectee_Sphere180_Left", "Projectee_180_Left", "Projectee_Cube_Left", "Projectee_Cylinder360_Left", "Projectee_Plane_Left", "Projectee_LiGuang" },
                lefts.Distinct().ToArray());

            // A type with no class leaves the shown one.
            GameObject before = CLProjecteeBase.m_left;
            // CYLINDER_180 leaves the previous object active and the previous texture name in
            // place.
            Manager.SetProjectee(IMG_LAYOUT_FORMAT.NORMAL, PROJECT_TYPE.CYLINDER_180, Tex("none"));
            Assert.True(before.activeSelf);
            Assert.Equal("LiGuang_360_Dual", Manager.GetTextureName());

            // UpdateTex reaches both shown objects.
            Manager.UpdateTex(Tex("next"));
            Assert.Equal("next", Scene.ShownTexture(CLProjecteeBase.m_left).name);
            Assert.Equal("next", Scene.ShownTexture(CLProjecteeBase.m_right).name);
            Assert.Equal("next", Manager.GetTextureName());
        }

        [Fact]
        public void LayoutMappersHalveTheEyesSidesWithoutCompounding()
        {
            for (int i = 0; i < 2; i++)
            {
                Manager.SetProjectee(IMG_LAYOUT_FORMAT.DUAL_LR, PROJECT_TYPE.PLANE_DUAL, Tex("lr"));
                // Run twice so that the second call must reset the UVs rather than halve them
                // again: left 0..0.5, right 0.5..1.
                Assert.Equal(0f, Uvs(CLProjecteeBase.m_left).Min(uv => uv.x), 4);
                Assert.Equal(0.5f, Uvs(CLProjecteeBase.m_left).Max(uv => uv.x), 4);
                Assert.Equal(0.5f, Uvs(CLProjecteeBase.m_right).Min(uv => uv.x), 4);
                Assert.Equal(1f, Uvs(CLProjecteeBase.m_right).Max(uv => uv.x), 4);
            }
            Manager.SetProjectee(IMG_LAYOUT_FORMAT.DUAL_TB, PROJECT_TYPE.PLANE_DUAL, Tex("tb"));
            // DUAL_TB gives the left eye the upper half (v from 0.5 to 1) and the right eye the
            // lower half, both at full width.
            Assert.Equal(0.5f, Uvs(CLProjecteeBase.m_left).Min(uv => uv.y), 4);
            Assert.Equal(1f, Uvs(CLProjecteeBase.m_left).Max(uv => uv.y), 4);
            Assert.Equal(0f, Uvs(CLProjecteeBase.m_right).Min(uv => uv.y), 4);
            Assert.Equal(0.5f, Uvs(CLProjecteeBase.m_right).Max(uv => uv.y), 4);
            Assert.Equal(1f, Uvs(CLProjecteeBase.m_left).Max(uv => uv.x), 4);
        }

        [Fact]
        public void EyeCamerasCullTheOtherEyeForDualOnly()
        {
            Scene.Register();
            MediaCenter.MediaInfo = new MediaInfo();
            SceneManager.LoadScene("MediaScene");
            UnityEngine.Host.RunFrame(0.02f);
            Camera left = GameObject.Find("LeftEye").GetComponent<Camera>(), right = GameObject.Find("RightEye").GetComponent<Camera>();
            Manager.SetProjectee(IMG_LAYOUT_FORMAT.NORMAL, PROJECT_TYPE.SPHERE_360, Tex("single"));
            // -1 sets every bit, so the camera sees all layers.
            Assert.Equal(-1, left.cullingMask);
            Assert.Equal(-1, right.cullingMask);
            Manager.SetProjectee(IMG_LAYOUT_FORMAT.NORMAL, PROJECT_TYPE.CUBE_DUAL, Tex("dual"));
            // In dual mode the left camera hides layer 9 and the right camera hides layer 8, each
            // one the other eye's layer.
            Assert.Equal(~(1 << 9), left.cullingMask);
            Assert.Equal(~(1 << 8), right.cullingMask);
            // Reporting SP_3DTV directly, without a SetProjectee call, resets both masks to all
            // layers.
            LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.SP_3DTV);
            Assert.Equal(-1, left.cullingMask);
            Assert.Equal(-1, right.cullingMask);
        }

        [Fact]
        public void SwitcherStepsThroughItsFivePairsAndProjectsALoadedPicture()
        {
            Scene.Register();
            // A video left playing by an earlier test would put its frames on the projection.
            SceneManager.LoadScene("Boot");
            VrHalfPanoramaPlayer switcher = null;
            UnityEngine.Host.BuildScene(() =>
            {
                switcher = new GameObject("Switcher").AddComponent<VrHalfPanoramaPlayer>();
                switcher.pic = Enumerable.Range(0, 5).Select(i => Tex("pic" + i)).ToArray();
            });
            // The expected object and texture after each of the five clicks; step 2 shows pic0 on
            // the cylinder and step 4 shows pic4 on the cube.
            string[] names = { "Projectee_180_Left", "Projectee_180_Left", "Projectee_Cylinder360_Left", "Projectee_180_Left", "Projectee_Cube_Left" };
            string[] textures = { "pic1", "pic1", "pic0", "pic1", "pic4" };
            for (int step = 0; step < 5; step++)
            {
                // A click at (150, 150) presses the switcher's button in that frame.
                GUI.click = new Vector2(150, 150);
                UnityEngine.Host.RunFrame(0.02f);
                Assert.Equal(names[step], CLProjecteeBase.m_left.name);
                Assert.Equal(textures[step], Manager.GetTextureName());
            }
            // A frame with no click leaves the projection unchanged.
            UnityEngine.Host.RunFrame(0.02f);
            Assert.Equal("pic4", Manager.GetTextureName());

            // Back at step 0: a loaded picture goes on the 180 sphere.
            switcher.ExCgImg(Scene.Data("sky.png"));
            // The picture loads over several frames, so frames run until the 180 object is shown;
            // sky.png is 48 wide.
            Assert.True(Run.Frames(() => CLProjecteeBase.m_left.name == "Projectee_180_Left"));
            Assert.Equal(48, Scene.ShownTexture(CLProjecteeBase.m_left).width);
        }

        [Fact]
        public void SplitTestCutsSixBandsOntoTheSkyboxFaces()
        {
            var strip = new Texture2D(2, 12);
            // With integer division, i/2 is the row of the 2-wide strip and i/2/2 is its band; for
            // example i = 9 is row 4, band 2, red 0.2.
            strip.SetPixels(Enumerable.Range(0, 24).Select(i => new Color(i / 2 / 2 / 10f, 0, 0)).ToArray());
            SplitTex_test split = null;
            UnityEngine.Host.BuildScene(() =>
            {
                split = new GameObject("Split").AddComponent<SplitTex_test>();
                split.orgTes = strip;
                split.skyBox = new Material(Shader.Find("Skybox/6 Sided"));
            });
            UnityEngine.Host.RunFrame(0.02f);
            // Band 0 (rows 0 and 1) goes to _DownTex and band 5 to _RightTex; each face must be
            // 2x2 with a single red value of band/10.
            string[] faces = { "_DownTex", "_UpTex", "_BackTex", "_LeftTex", "_FrontTex", "_RightTex" };
            for (int band = 0; band < 6; band++)
            {
                var face = (Texture2D)split.skyBox.GetTexture(faces[band]);
                Assert.Equal(2, face.width);
                Assert.Equal(2, face.height);
                Assert.All(face.GetPixels(), c => Assert.Equal(band / 10f, c.r, 4));
            }
        }
    }
}
