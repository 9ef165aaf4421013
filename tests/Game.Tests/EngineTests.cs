/*
 * MakeEffect builds an inactive root with a RenderSet and one particle child. The two tests use it
 * to check that Awake waits for activation, and that Instantiate deep-copies the hierarchy and
 * remaps the references inside it. The second test also checks that Destroy waits for the next
 * PlayerLoop.Update.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // the game's own components run under the engine stand-in as Unity runs them
    public class EngineTests
    {
        static GameObject MakeEffect(out ParticleSystem particle)
        {
            GameObject root = new GameObject("Effect");
            // The root starts inactive, so RenderSet's Awake cannot run before needScale, isNGUI
            // and childList are filled in below.
            root.SetActive(false);
            RenderSet set = root.AddComponent<RenderSet>();
            set.needScale = true;
            set.isNGUI = true;
            GameObject child = new GameObject("Particle");
            child.transform.SetParent(root.transform);
            particle = child.AddComponent<ParticleSystem>();
            child.AddComponent<ParticleSystemRenderer>();
            set.childList = new System.Collections.Generic.List<RenderSet.RenderItem>
            {
                new RenderSet.RenderItem { menber = child.GetComponent<ParticleSystemRenderer>(), order = 7 }
            };
            return root;
        }

        [Fact]
        public void AwakeRunsWhenTheObjectIsActivated()
        {
            ParticleSystem particle;
            GameObject root = MakeEffect(out particle);
            Assert.Equal("Default", root.GetComponentInChildren<ParticleSystemRenderer>(true).sortingLayerName);

            root.SetActive(true);

            Assert.Equal("NGUI", root.GetComponentInChildren<ParticleSystemRenderer>().sortingLayerName);
            Assert.Equal(7, root.GetComponentInChildren<ParticleSystemRenderer>().sortingOrder);
            Assert.Equal(0.3f, particle.startSize, 3);
            Assert.Equal(new Vector3(0.3f, 0.3f, 1f), root.transform.localScale);
            Object.DestroyImmediate(root);
        }

        [Fact]
        public void InstantiateClonesTheHierarchyAndItsReferences()
        {
            ParticleSystem particle;
            GameObject prefab = MakeEffect(out particle);
            prefab.SetActive(true);

            GameObject clone = Object.Instantiate(prefab);

            RenderSet set = clone.GetComponent<RenderSet>();
            ParticleSystemRenderer cloneRenderer = clone.GetComponentInChildren<ParticleSystemRenderer>();
            Assert.NotSame(prefab.GetComponentInChildren<ParticleSystemRenderer>(), cloneRenderer);
            // The clone's RenderSet points at the clone's own renderer, not the prefab's, so
            // references inside the copied hierarchy are remapped.
            Assert.Same(cloneRenderer, set.childList[0].menber);
            // The prefab already holds startSize 0.3 from its own activation, and the clone's
            // Awake scales that copied value again: 0.3 × 0.3 = 0.09.
            Assert.Equal(0.3f * 0.3f, clone.GetComponentInChildren<ParticleSystem>().startSize, 3);
            Assert.Equal("Effect(Clone)", clone.name);

            Object.Destroy(clone);
            // Destroy only marks the clone, so it still tests true until the next
            // PlayerLoop.Update removes it; after that the object converts to false.
            Assert.True(clone);
            PlayerLoop.Update();
            Assert.False(clone);
            Object.DestroyImmediate(prefab);
        }
    }
}
