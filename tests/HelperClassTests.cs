/*
 * Checks three helpers used elsewhere: HalfPanorameBoll.Instance hands back one shared skinned
 * half sphere with its bones, scale and skybox texture, TransformTo.Center moves a parent's
 * children so their combined bounds are centred on it, and MessageManager passes each sent message
 * to the handlers registered under its name. The message test unregisters both its handlers before
 * it ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The helper classes that other scripts call: the skinned half sphere, centring and messages.</summary>
    public class HelperClassTests
    {
        [Fact]
        public void HalfSphereIsBuiltOnceWithItsBonesAndTheSkyboxTexture()
        {
            HalfPanorameBoll sphere = HalfPanorameBoll.Instance();
            // A second call must return the same object, not build another sphere.
            Assert.Same(sphere, HalfPanorameBoll.Instance());
            SkinnedMeshRenderer renderer = sphere.m_Obj.GetComponent<SkinnedMeshRenderer>();
            Assert.Equal(10000, renderer.sharedMesh.vertexCount);
            Assert.Equal(new[] { "Lower", "Upper", "Middle" }, renderer.bones.Select(b => b.name).ToArray());
            Assert.All(renderer.bones, b => Assert.Same(sphere.m_Obj.transform, b.parent));
            Assert.Equal(3, renderer.sharedMesh.bindposes.Length);
            BoneWeight[] weights = renderer.sharedMesh.boneWeights;
            // Four vertices around index 5000 are checked for their first bone, an index into the
            // bones above: 0 is Lower, 1 Upper, 2 Middle.
            Assert.Equal(new[] { 0, 2, 2, 1 }, new[] { 4949, 4950, 5049, 5050 }.Select(i => weights[i].boneIndex0).ToArray());
            Assert.Equal(new Vector3(5, 5, 5), sphere.m_Obj.transform.localScale);
            Assert.Equal("skybox", renderer.material.GetTexture("_MainTex").name);
        }

        [Fact]
        public void CenterShiftsTheChildrenSoTheirBoundsCentreIsOnATurnedAndScaledParent()
        {
            // A unit cube centred on its origin, so each child's bounds centre is its own
            // position.
            var mesh = new Mesh { vertices = new[] { new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, 0.5f, 0.5f) } };
            Transform parent = new GameObject("Parent").transform;
            // Far from the parent's origin, so that a wrong average shows; the parent is turned and scaled.
            foreach (Vector3 at in new[] { new Vector3(6, 0, 0), new Vector3(8, 2, 0) })
            {
                Transform child = new GameObject("Child").transform;
                child.gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
                child.gameObject.AddComponent<MeshRenderer>();
                child.parent = parent;
                child.localPosition = at;
            }
            // The parent is moved, turned and scaled after the children are attached, so they move
            // with it: their midpoint, local (7,1,0), turned 90 degrees about z gives (-1,7,0),
            // times 2 and plus (10,0,0) gives world (8,14,0), which Center has to bring to
            // (10,0,0).
            parent.position = new Vector3(10, 0, 0);
            parent.rotation = Quaternion.Euler(0, 0, 90);
            parent.localScale = new Vector3(2, 2, 2);

            TransformTo.Center(parent);
            // Center must move the children, not the parent.
            Assert.Equal(new Vector3(10, 0, 0), parent.position);
            Renderer[] renderers = parent.GetComponentsInChildren<Renderer>();
            Bounds bounds = renderers[0].bounds;
            bounds.Encapsulate(renderers[1].bounds);
            Assert.True(Vector3.Distance(parent.position, bounds.center) < 1e-4f, bounds.center.ToString());
        }

        [Fact]
        public void MessagesReachTheirRegisteredHandlersUntilUnregistered()
        {
            MessageManager messages = MessageManager.GetInstance();
            var got = new List<string>();
            MessageManager.CommonEvent first = data => got.Add("first " + data);
            MessageManager.CommonEvent second = data => got.Add("second " + data);
            messages.RegisterMessage(MessageManager.VideoPlayEnd, first);
            messages.RegisterMessage(MessageManager.VideoPlayEnd, second);
            messages.SendMessage(MessageManager.VideoPlayEnd, 1);
            messages.UnRegisterMessage(MessageManager.VideoPlayEnd, first);
            messages.SendMessage(MessageManager.VideoPlayEnd, 2);
            messages.UnRegisterMessage(MessageManager.VideoPlayEnd, second);
            messages.SendMessage(MessageManager.VideoPlayEnd, 3);
            // A name with no handlers must be ignored without throwing.
            messages.SendMessage("NoHandler", 4);
            // Handlers run in the order they were registered, and an unregistered one gets nothing
            // after that.
            Assert.Equal(new[] { "first 1", "second 1", "second 2" }, got.ToArray());
        }
    }
}
