/*
 * Holds the client's session-wide state in static fields, plus a 2D camera follower that stays
 * inside the map and a one-time setup step for the hotfix layer. UserData keeps the account, the
 * player record and lookup tables keyed by id. Its Init methods rebuild a whole table from a
 * server array, while AddItem and RemoveItem change one entry at a time. SmoothFoolow2D measures
 * the camera's half extents in each Update, then in LateUpdate eases toward its target and clamps
 * so the view stays inside the collider tagged "Map". InitHotfix creates a persistent object that
 * carries the Manager component.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Hotfix
{
    public class DataList
    {
        public static List<string> dataList = new List<string>();
    }

    /// <summary>
    /// 玩家个人数据
    /// </summary>
    public class UserData
    {
        /// <summary>
        /// 账户名
        /// </summary>
        public static string account;
        /// <summary>
        /// 账户密码
        /// </summary>
        public static string password;
        /// <summary>
        /// 账户Id
        /// </summary>
        public static int accountId;
        /// <summary>
        /// 玩家数据
        /// </summary>
        public static UserDTO userData;
        /// <summary>
        /// 扭蛋池数据
        /// </summary>
        public static LotteryPoolDTO lotteryPoolData;

        /// <summary>
        /// 道具字典
        /// </summary>
        public static Dictionary<int, ItemDTO> itemDic = new Dictionary<int, ItemDTO>();
        /// <summary>
        /// 道具添加
        /// </summary>
        public static void AddItem(ItemDTO data)
        {
            // An entry that already uses this id is replaced: the old one is removed and the new
            // one added, so the dictionary keeps one value per id and Add never meets a duplicate
            // key.
            if (itemDic.ContainsKey(data.id))
            {
                RemoveItem(data.id);

                itemDic.Add(data.id, data);
            }
            else
            {
                itemDic.Add(data.id, data);
            }
        }
        /// <summary>
        /// 道具移除
        /// </summary>
        public static void RemoveItem(int id)
        {
            // Removing an id that is not present does nothing.
            if (itemDic.ContainsKey(id))
            {
                itemDic.Remove(id);
            }
        }
        /// <summary>
        /// 初始化所有道具
        /// </summary>
        public static void InitItems(ItemDTO[] datas)
        {
            // Clearing first makes each call replace the whole table rather than merge it with
            // earlier data.
            itemDic.Clear();
            foreach (ItemDTO item in datas)
            {
                // Dictionary.Add throws ArgumentException if the array holds the same id twice,
                // which leaves the table partly filled.
                itemDic.Add(item.id, item);
            }
        }

        /// <summary>
        /// 玩家道具字典
        /// </summary>
        public static Dictionary<int, UserItemDTO> useritemDic = new Dictionary<int, UserItemDTO>();
        /// <summary>
        /// 初始化所有玩家道具
        /// </summary>
        public static void InitUserItems(UserItemDTO[] datas)
        {
            useritemDic.Clear();
            foreach (UserItemDTO item in datas)
            {
                useritemDic.Add(item.id, item);
            }
        }

        /// <summary>
        /// 合成字典
        /// </summary>
        public static Dictionary<int, ComposeDTO> composeDic = new Dictionary<int, ComposeDTO>();
        /// <summary>
        /// 初始化所有合成
        /// </summary>
        public static void InitCompose(ComposeDTO[] datas)
        {
            composeDic.Clear();
            foreach (ComposeDTO item in datas)
            {
                composeDic.Add(item.id, item);
            }
        }

        /// <summary>
        /// 扭蛋池列表
        /// </summary>
        public static List<LotteryItemDTO> lotteryItemList = new List<LotteryItemDTO>();
        /// <summary>
        /// 初始化扭蛋池道具
        /// </summary>
        public static void InitLotteryItems(LotteryItemDTO[] datas)
        {
            // Unlike the dictionaries, this list keeps the server's order and any repeated
            // entries.
            lotteryItemList.Clear();
            lotteryItemList.AddRange(datas);
        }
    }

    /// <summary>
    /// 玩家设置数据
    /// </summary>
    public class UserSetData
    {
        /// <summary>
        /// 音量大小
        /// </summary>
        public static int audio = 20;
        /// <summary>
        /// 语音大小
        /// </summary>
        public static int voice = 100;

        /// <summary>
        /// 语言版本
        /// </summary>
        public static CVType cvType = CVType.Chinese;
        /// <summary>
        /// 文本语言
        /// </summary>
        public static LanguageType languageType = LanguageType.Chinese;
        /// <summary>
        /// 显示模式
        /// </summary>
        public static DisplayModeType displayModeType = DisplayModeType.FullScreen;
        /// <summary>
        /// 分辨率
        /// </summary>
        public static ResolutionType resolutionType = ResolutionType.Resolution1920x1080;
    }

    /// <summary>
    /// 相机平滑跟随（带可视范围限制）
    /// </summary>
    public class SmoothFoolow2D : MonoBehaviour
    {
        /// <summary>
        /// 平滑度（匀速）
        /// </summary>
        public int smooth;
        /// <summary>
        /// 跟随开关
        /// </summary>
        public bool follow;
        /// <summary>
        /// 地图
        /// </summary>
        public BoxCollider2D box;
        /// <summary>
        /// 边缘
        /// </summary>
        public Vector2 margin;
        /// <summary>
        /// 左下角边缘
        /// </summary>
        public Vector3 min;
        /// <summary>
        /// 右上角边缘
        /// </summary>
        public Vector3 max;
        /// <summary>
        /// 左下角偏移距离
        /// </summary>
        public Vector2 half;
        /// <summary>
        /// 注视对象
        /// </summary>
        public Transform target;

        /// <summary>
        /// Runs the default setup so that min and max come from the map collider before the first
        /// LateUpdate.
        /// </summary>
        void Awake()
        {
            InitSmoothFoolow();
        }

        void Start()
        {
        
        }

        /// <summary>
        /// The half extents are recomputed every frame, so a change of window size or camera zoom
        /// is picked up. Update runs before LateUpdate in the same frame, so the clamp always uses
        /// this frame's values.
        /// </summary>
        void Update()
        {
            //一半才是偏移量   以中心点为起点计算
            half.x = Camera.main.orthographicSize * Screen.width / Screen.height;
            // Example: orthographicSize 5 on a 1920x1080 screen gives half = (8.89, 5).
            half.y = Camera.main.orthographicSize;
        }

        /// <summary>
        /// Does nothing while follow is false. When follow is on, target must already be set
        /// through SetTarget or the seven-argument overload, because the parameterless setup does
        /// not assign it.
        /// </summary>
        private void LateUpdate()
        {
            // An axis moves only when the gap to the target on that axis exceeds margin. Lerp then
            // covers smooth × deltaTime of the remaining gap: smooth 1 at 60 fps closes about 1.7%
            // per frame, and Mathf.Lerp caps the fraction at 1, which snaps straight to the
            // target.
            if (follow)
            {
                //记录当前坐标
                Vector3 temp = transform.localPosition;

                //记录边缘与角色坐标的误差
                //横向误差
                if (Mathf.Abs(temp.x - target.localPosition.x) > margin.x)
                {
                    //平滑度
                    temp.x = Mathf.Lerp(temp.x, target.localPosition.x, smooth * Time.deltaTime);
                }
                //纵向误差
                if (Mathf.Abs(temp.y - target.localPosition.y) > margin.y)
                {
                    //平滑度
                    temp.y = Mathf.Lerp(temp.y, target.localPosition.y, smooth * Time.deltaTime);
                }

                //保证摄像机可视范围始终在左下角边缘到右上角边缘范围内
                temp.x = Mathf.Clamp(temp.x, min.x + half.x, max.x - half.x);
                // Example: map bounds x from -20 to 20 with half.x 8.89 limit the camera x to
                // [-11.11, 11.11], so the screen edge never shows past the map.
                temp.y = Mathf.Clamp(temp.y, min.y + half.y, max.y - half.y);

                //将位置改变应用到真正的摄像机
                transform.localPosition = temp;
            }
        }

        /// <summary>
        /// Finds the object tagged "Map" through GameUtil and copies the world-space bounds of its
        /// collider into min and max. A zero margin means any offset starts easing.
        /// </summary>
        public void InitSmoothFoolow()
        {
            smooth = 1;
            follow = true;
            box = GameUtil.GetComponent<BoxCollider2D>(GameUtil.GetGameObjectConvertedToTag("Map"));
            margin = Vector2.zero;
            min = box.bounds.min;
            max = box.bounds.max;
        }

        /// <summary>
        /// Overwrites every setting, including target. half is left for the next Update to fill,
        /// and min and max are taken as given rather than read from box.
        /// </summary>
        public void InitSmoothFoolow(int smooth, bool follow, BoxCollider2D box, Vector2 margin, Vector3 min, Vector3 max, Transform target)
        {
            this.smooth = smooth;
            this.follow = follow;
            this.box = box;
            this.margin = margin;
            this.min = min;
            this.max = max;
            this.target = target;
        }

        public void SetTarget(Transform target)
        {
            this.target = target;
        }
    }
    
    public class Hotfix : MonoBehaviour
    {
        public static void InitHotfix()
        {
            InitManager();
        }

        static void InitManager()
        {
            if (IO.manager == null)
            {
                //创建一个空物体实例化用来承载热更脚本
                GameObject go = new GameObject();
                go.name = "HotfixManager";
                // Assigning a tag requires that tag to exist in the project's tag list, otherwise
                // Unity throws.
                go.tag = "HotfixManager";

                //给空物体挂载热更脚本
                GameUtil.AddComponent<Manager>(go);

                //切换场景时不被销毁
                DontDestroyOnLoad(go);
            }
        }
    }

    public class CharacterManager : MonoBehaviour
    {
        
    }
}
