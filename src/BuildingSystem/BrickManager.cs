/*
 * Keeps the list of registered bricks and answers queries that compare it with ConnectionManager's
 * rooted connectables: rooted, detached and non-excluded bricks, and the centre of the rooted
 * bricks' renderers. Bulk colour and visibility helpers act on the registered list. Upload runs as
 * a coroutine that serialises the rooted bricks, takes a thumbnail, saves both through
 * ModelDataManager and then calls back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BuildingSystem
{
    public class BrickManager : SingletonMonoManager<BrickManager>
    {
        public List<Brick> bricks;

        // a list of bricks that are not contributing to the model's size
        public List<Brick> excludedBricks;

        void Awake()
        {
            // The list may already be filled from the inspector, so it is created only when
            // missing.
            if (bricks == null)
            {
                bricks = new List<Brick>();
            }
        }

        void Update()
        {
            // Refreshes the debug readout every frame with the current rooted brick count.
            DebugInfo.SetText("Rooted", ConnectionManager.Instance.GetRootedConnectables<Brick>().Count);
        }

        public static void RegisterBrick(Brick brick)
        {
            if (brick == null) print("null brick");

            // Duplicate registrations are ignored, so each brick appears at most once.
            if (!Instance.bricks.Contains(brick))
            {
                Instance.bricks.Add(brick);
            }
        }

        public static void UnregisterBrick(Brick brick)
        {
            if (brick == null) print("null brick");

            if (Instance.bricks.Contains(brick))
            {
                Instance.bricks.Remove(brick);
            }
        }

        public void ResetAllBrickColor()
        {
            foreach (var brick in bricks)
            {
                brick.ResetColor();
            }
        }

        public void SetAllBrickColor(Color color)
        {
            foreach (var brick in bricks)
            {
                brick.SetColor(color);
            }
        }

        public List<Brick> GetRootedBricks()
        {
            return ConnectionManager.Instance.GetRootedConnectables<Brick>();
        }

        // Calculate the center the rooted bricks
        public Vector3 GetRootedBricksCenter()
        {
            var renderers = new List<Renderer>();

            foreach (var brick in GetRootedBricks())
            {
                renderers.AddRange(brick.renderers);
            }

            return BoundsUtility.GetCenter(renderers);
        }

        public List<Brick> GetNonExcludedBrick()
        {
            var result = new List<Brick>();

            foreach (var brick in bricks)
            {
                // List.Contains makes this a linear scan per brick.
                if (!excludedBricks.Contains(brick))
                {
                    result.Add(brick);
                }
            }

            return result;
        }

        public List<Brick> GetDetachedBricks()
        {
            var result = new List<Brick>();
            // Registered bricks absent from the rooted list count as detached; results follow the
            // order of the registered list.
            var rooted = ConnectionManager.Instance.GetRootedConnectables<Brick>();

            foreach (var brick in bricks)
            {
                if (!rooted.Contains(brick))
                {
                    result.Add(brick);
                }
            }

            return result;
        }

        // Disable the detached bricks
        public void HideDetachedBricks()
        {
            var detachedBricks = GetDetachedBricks();
            foreach (var brick in detachedBricks)
            {
                // Deactivated bricks stay registered, so ShowAllBrick can turn them back on.
                brick.gameObject.SetActive(false);
            }
        }

        // Reactivate all bricks
        public void ShowAllBrick()
        {
            foreach (var brick in bricks)
            {
                brick.gameObject.SetActive(true);
            }
        }

        // 上传
        public void StartUpload(Action OnComplete)
        {
            StartCoroutine(Upload(OnComplete));
        }

        public IEnumerator Upload(Action OnComplete)
        {
            SpriteLibrary.SetBuilt(LXFMLData.Instance.buildSprite);

            // The remaining steps run after the current frame ends, after the built sprite has
            // been set.
            yield return new WaitForEndOfFrame();

            // lxfml 数据
            LXFMLData.Instance.lxfmlData = LxfmlSaver.GenerateString(GetRootedBricks());

            if (LXFMLData.Instance.lxfmlData != null)
            {
                // 获取图片数据
                var tex = ThumbnailCamera.Instance.TakeThumbnail();
                byte[] imageData = tex.EncodeToPNG();

                // 保存Model到本地
                ModelDataManager.Instance.SaveModelFile(LXFMLData.Instance.buildCategory.ToString(), SpriteLibrary.newlyBuilt.name, LXFMLData.Instance.lxfmlData, imageData);
                Debug.Log("Done uploading"); 

                // The callback runs before Clear, so it can still read lxfmlData.
                OnComplete.Invoke();
                //Destroy LXFML data
                LXFMLData.Instance.Clear();
            }
            else
            {
                Debug.Log("No data to upload");
                OnComplete.Invoke();
            }
            yield break;
        }
    }
}
