/*
 * Builds the stage selection list. For each stage in game data it instantiates a stage item prefab
 * under a scroll content node sized for the whole grid, and it collects the buttons of stages up
 * to the current one. The view exposes itself through a static Instance while its object is
 * active, and it hides instead of destroying on exit. Its buttons open the main menu, start the
 * main mission in the fight scene, or pop back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZendaRa
{
    public class ChooseStageContext : BaseContext
    {
        public ChooseStageContext() : base(new UIType("View/HomeScene/ChooseStageView"))
        {
        }
    }

    /// <summary>
    /// choose界面
    /// </summary>
    public class ChooseStageView : BaseView
    {
        /// <summary>
        /// Set in OnEnable and cleared in OnDisable, so it is null whenever the view object is
        /// inactive, including after OnExit.
        /// </summary>
        public static ChooseStageView Instance;
        private Button equipBtn;
        private Button startBtn;
        private Button close;
        private Transform parentTran;
        /// <summary>
        /// Holds only the buttons of stages whose Id sorts at or before the current stage id; Init
        /// rebuilds it.
        /// </summary>
        public List<Button> SpriteList;

        public ChooseStageView()
        {
        }

        void OnEnable()
        {
            Instance = this;
        }

        void OnDisable()
        {
            Instance = null;
        }

        public override void OnEnter(BaseContext context)
        {
            base.OnEnter(context);
            this.gameObject.SetActive(true);
        }

        public override void OnExit(BaseContext context)
        {
            base.OnExit(context);
            // The view is hidden rather than destroyed, so its instantiated items remain for a
            // later OnEnter.
            this.gameObject.SetActive(false);
        }

        public override void OnPause(BaseContext context)
        {
            base.OnPause(context);
        }

        public override void OnResume(BaseContext context)
        {
            base.OnResume(context);
        }

        public override void InitOnce(BaseContext context)
        {
            base.InitOnce(context);
            Init();
            Register();
        }

        void Init()
        {
            equipBtn = transform.Find("equip").GetComponent<Button>();
            startBtn = transform.Find("start").GetComponent<Button>();
            close = transform.Find("return").GetComponent<Button>();
            parentTran = transform.Find("stageScrollView/mask/content");
            SpriteList = new List<Button>();
            string prefab = "View/HomeScene/stage_item";
            List<StageData> stageDatas = GameData.Instance.stageDataList;
            // The height assumes five cells per row. With 50 stages, a cell height of 100 and
            // spacing of 20, it is 50 * 120 / 5 + 80 = 1280.
            parentTran.GetComponent<RectTransform>().sizeDelta =
                new Vector2(parentTran.GetComponent<RectTransform>().sizeDelta.x,
                    (stageDatas.Count * (parentTran.GetComponent<GridLayoutGroup>().cellSize.y + parentTran.GetComponent<GridLayoutGroup>().spacing.y)) / 5 + 80f);
            // The y position comes from that height. With a padding.top of 10 it is -(1280 / 2 -
            // 10 + 20) = -650.
            parentTran.GetComponent<RectTransform>().anchoredPosition =
            new Vector3(parentTran.GetComponent<RectTransform>().anchoredPosition.x, -(parentTran.GetComponent<RectTransform>().sizeDelta.y / 2 - parentTran.GetComponent<GridLayoutGroup>().padding.top + parentTran.GetComponent<GridLayoutGroup>().spacing.y),
                0);
            for (int i = 0; i < stageDatas.Count; i++)
            {
                GameObject go = Resources.Load(prefab) as GameObject;
                GameObject goc = GameObject.Instantiate(go, parentTran);
                goc.transform.localScale = Vector3.one;
                goc.transform.localPosition = Vector3.zero;
                // Each item is given its stage Id to set itself up.
                goc.GetComponent<StageItemManager>().Init(stageDatas[i].Id);
                // Ids are compared as strings, not as numbers, so "999" sorts after "1000".
                if (stageDatas[i].Id.CompareTo(GunBloodGameData.Instance.currentStageId) <= 0)
                {
                    SpriteList.Add(goc.GetComponent<Button>());
                }
            }
        }

        void Register()
        {
            equipBtn.onClick.AddListener(OnClickEquip);
            startBtn.onClick.AddListener(OnClickStart);
            close.onClick.AddListener(OnClickReturnBack);
        }

        void OnClickEquip()
        {
            AudioManager.Instance.PlayTone("UI_Click");
            Singleton<ContextManager>.Instance.Push(new HomeSceneMainMenuContext());
        }

        void OnClickStart()
        {
            AudioManager.Instance.PlayTone("UI_Click");
            // The mode is set before loading, so it is already in place when FightScene starts.
            GunBloodGameData.Instance.currentGameMode = GameMode.MainMission;
            Singleton<SMSceneManager>.Instance.LoadScreen("FightScene");
        }

        void OnClickReturnBack()
        {
            AudioManager.Instance.PlayTone("UI_Click");
            Singleton<ContextManager>.Instance.Pop();
        }
    }
}
