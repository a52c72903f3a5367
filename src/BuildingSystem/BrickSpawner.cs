/*
 * Creates brick GameObjects. Every spawn path ends in the four-argument SpawnBrick, which loads
 * the model from Resources/Geometry, adds and initialises a Brick, registers it with BrickManager,
 * raises OnBrickSpawned and records lastBrick. SpawnBricks chooses what to spawn: in debug mode
 * one of every unlockable type; in guided mode the guided model's bricks, capped per design and
 * material; otherwise the last unlocked brick plus a random set drawn from the unlocked types.
 * Positions are random points around the origin, raised above the ground.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BuildingSystem
{
    public class BrickSpawner : SingletonMono<BrickSpawner>
    {
        public int[] brickTypes;
        public int[] brickColors;
        /// <summary>
        /// Static and set elsewhere; when non-null, Start uses it to replace brickColors.
        /// </summary>
        public static LEGOColors.ColorCode[] colorsList = null;
        public bool debug;
        public int initialBrickNumber = 20;
        public int initialMaxBrickNumber = 40;

        public int maxBrickDistance = 20;
        public int minBrickDistance = 10;
        public float brickVolumeScale = 1;

        public event Action<GameObject> OnBrickSpawned;
        public GameObject lastBrick { get; private set; }
        /// <summary>
        /// Counts guided-mode spawns per design and material pair; it is created in Start and kept
        /// afterwards, so the cap applies across repeated SpawnBricks calls.
        /// </summary>
        private Dictionary<BrickInfo, int> spawnedBrickInfo;

        /// <summary>
        /// As a struct of two ints, its default equality compares both fields, which lets it serve
        /// as a dictionary key.
        /// </summary>
        public struct BrickInfo
        {
            public int designID;
            public int materialID;

            /// <summary>
            /// designId is parsed as an int, so a non-numeric id throws here.
            /// </summary>
            public static implicit operator BrickInfo(LEGO.BrickInfo info)
            {
                return new BrickInfo
                {
                    designID = int.Parse(info.designId),
                    materialID = info.materialId
                };
            }
        }

        void Start()
        {
            if (colorsList != null)
            {
                // Each colour code is cast to its integer value for use as a material id.
                brickColors = Array.ConvertAll(colorsList, value => (int)value);
            }

            spawnedBrickInfo = new Dictionary<BrickInfo, int>();
        }

        // 创建 Bricks 实体
        public void SpawnBricks()
        {
            // Nothing is spawned while the interface is paused.
            if (InterfaceControl.Pause)
            {
                return;
            }

            if (debug)
            {
                var prog = ProgressionManager.Instance;

                SpawnOneOfEveryBrick();
                return;
            }

            GameObject brick = null;

            if (ItemsInterface.isGuidedMode)
            {
                Debug.Log("ModelGhost.ghostBrickList---------------------" + ModelGhost.ghostBrickList);

                // 辅助模型
                foreach (BrickInfo bInfo in ModelGhost.ghostBrickList)
                {
                    // Guided bricks are skipped once their count reaches 3; each spawn adds one.
                    if (spawnedBrickInfo.ContainsKey(bInfo) && spawnedBrickInfo[bInfo] >= 3)
                    {
                        continue;
                    }

                    var spawned = SpawnBrick(bInfo.designID, bInfo.materialID);
                    spawnedBrickInfo[bInfo] = spawnedBrickInfo.ContainsKey(bInfo) ? spawnedBrickInfo[bInfo] + 1 : 1;

                    SetBrickPositionFromVolume(spawned);
                }
            }
            else
            {
                // 已解锁的砖块类型
                if (ProgressionManager.LastUnlockedBrick != String.Empty)
                {
                    // 获得
                    brick = SpawnBrick(int.Parse( ProgressionManager.LastUnlockedBrick));
                }

                // Does nothing when no brick was spawned above.
                SetBrickPositionFromVolume(brick);

                // 获取 随机砖块数量
                int randomCount = initialBrickNumber + (ProgressionManager.UnlockedBricks.Count - ProgressionManager.initialBrickNumber);
                randomCount = Mathf.Clamp(randomCount, initialBrickNumber, initialMaxBrickNumber);

                List<int> temp = new List<int>();

                foreach (string brickType in ProgressionManager.UnlockedBricks)
                {
                    temp.Add( int.Parse(brickType));
                }

                // brickTypes is overwritten with the unlocked design ids, so later random spawns
                // draw only unlocked types.
                brickTypes = temp.ToArray();

                //初始化随机砖块
                for (int i = 0; i < randomCount; i++)
                {
                    brick = SpawnRandomBrick();
                    SetBrickPositionFromVolume(brick);
                }
            }
        }

        // 设置改变生成的位置
        public void SetBrickPositionFromVolume(GameObject o)
        {
            if (o == null)
            {
                return;
            }

            // 获取砖块的大小
            var volume = BoundsUtility.GetMeshVolume(o);

            // The direction is a random unit vector on the ground plane; larger meshes are pushed
            // further out.
            var random = new Vector2(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)).normalized;
            var pos = random * (volume * brickVolumeScale + minBrickDistance);

            // Integer Random.Range excludes its maximum, so the height is 10 to 14.
            o.transform.position = new Vector3(pos.x, 10 + UnityEngine.Random.Range(0, 5), pos.y);
        }

        public void SpawnOneOfEveryBrick()
        {
            print("debug");
            var brickIDs = new List<int>();
            foreach (var brickType in ProgressionManager.BuildUnlockableBricks)
            {
                brickIDs.Add(int.Parse(brickType));
            }
            foreach (var brickType in ProgressionManager.GuessUnlockableBricks)
            {
                brickIDs.Add(int.Parse(brickType));
            }

            foreach (int value in brickTypes)
            {
                brickIDs.Add(value);
            }

            for (var i = 0; i < brickIDs.Count; i++)
            {
                // Laid out on a grid 10 deep with 3-unit spacing: i = 13 gives x = 1*3+3 = 6 and z
                // = 3*3+3 = 12; every brick uses material 1.
                SpawnBrick(brickIDs[i],
                    1,
                    new Vector3((i / 10) * 3 + 3,
                    1,
                    (i % 10) * 3 + 3));
            }
        }


        // 创建随机砖块
        public GameObject SpawnRandomBrick()
        {
            // 创建随机砖块的类型
            var designId = brickTypes[UnityEngine.Random.Range(0, brickTypes.Length)];
            // Both brickTypes and brickColors must be non-empty.
            var materialId = brickColors[UnityEngine.Random.Range(0, brickColors.Length)];

            return SpawnBrick(designId, materialId);
        }

        // 创建砖块
        public GameObject SpawnBrick(int designId)
        {
            return SpawnBrick(designId, brickColors[UnityEngine.Random.Range(0, brickColors.Length)]);
        }

        // 创建砖块
        public GameObject SpawnBrick(int designId, int materialId)
        {
            var angle = UnityEngine.Random.value * 360;
            var range = maxBrickDistance - minBrickDistance;
            // dist falls between minBrickDistance and maxBrickDistance, 10 to 20 with the
            // defaults; the height adds another 10 to 20.
            var dist = minBrickDistance + UnityEngine.Random.value * range;

            // 生成的初始距离
            var spawnPoint = new Vector3(dist * Mathf.Cos(angle), 0, dist * Mathf.Sin(angle));

            var position = spawnPoint + Vector3.up * (10 + UnityEngine.Random.value * 10);

            var rotation = Quaternion.Euler(
                UnityEngine.Random.value * 360,
                UnityEngine.Random.value * 360,
                UnityEngine.Random.value * 360);

            return SpawnBrick(designId, materialId, position, rotation);
        }

        // 在指定的位置创建一个砖块
        public GameObject SpawnBrick(int designId, int materialId, Vector3 position)
        {
            return SpawnBrick(designId, materialId, position, Quaternion.identity);
        }

        // 在指定的位置创一个指定角度的砖块
        public GameObject SpawnBrick(int designId, int materialId, Vector3 position, Quaternion rotation)
        {
            // Returns null when no model exists for the design; the event is then not raised and
            // lastBrick is left unchanged.
            var brick = CreateBrickForInfo(designId, materialId);

            if (brick == null)
            {
                return null;
            }

            brick.name = designId.ToString();
            brick.transform.position = position;
            brick.transform.rotation = rotation;

            if (OnBrickSpawned != null)
            {
                OnBrickSpawned(brick);
            }

            lastBrick = brick;

            return brick;
        }

        GameObject CreateBrickForInfo(int designID, int materialID)
        {
            var go = LoadBrickModel(designID, materialID);

            if (go == null) return null;

            var brick = go.AddComponent<Brick>();

            // Brick.Init parses the GameObject name as the design id, so the name is set before
            // Init.
            brick.name = designID.ToString();
            brick.materialID = materialID;
            brick.Init(BrickConfig.Default);

            // Every brick created here is registered with BrickManager after Init.
            BrickManager.RegisterBrick(brick);

            return go;
        }

        public static GameObject LoadBrickModel(string designID, int materialID, int layer = 0) {
            return LoadBrickModel(int.Parse(designID), materialID, layer);
        }

        public static GameObject LoadBrickModel(BrickType brickType, int materialID)
        {
            return LoadBrickModel(brickType.designID, materialID);
        }

        // 创建一个新的 Brick
        public static GameObject LoadBrickModel(int id, int materialID, int layer = 0)
        {
            // 加载一个资源
            var handle = Resources.Load("Geometry/" + id);

            // A missing Geometry asset is logged as an error and yields null.
            if (handle == null)
            {
                Debug.LogError("Cannont find brick " + id);
                return null;
            }
            
            // 创建一个 GameObject
            var go = UnityEngine.Object.Instantiate(handle) as GameObject;

            // The layer is applied to the root and, recursively, to every descendant.
            SetLayer(go.transform, layer);

            return go;
        }

        static void SetLayer(Transform parent, int layer)
        {
            parent.gameObject.layer = layer;
            foreach(Transform tf in parent)
            {
                SetLayer(tf, layer);
            }
        }

        public void DestoryBricks(params GameObject[] bricks)
        {
            foreach (var b in bricks)
            {
                Destroy(b);
            }
        }
    }
}
