/*
 * Builds each scene and prefab from code. Register maps the names Login, Battle and Benchmark03 to
 * builder methods and registers prefab and audio factories under the Resources paths that
 * K_ResourcesManager.Load asks for. Battle wires the GameController, HUD, board points, skill,
 * combo, mode selection, tutorial and settings objects into the fields the game reads; every
 * overlay panel starts inactive except the mode panel. Obj is the shared factory that names, tags,
 * parents and activates each object. The static warning flag is set by the warning animator and
 * read and cleared by GamePlayer's screen.
 */
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The game's scenes and prefabs, built in code as the engine would load them from its assets.
    /// Sprites and sounds are blank placeholders named for what they stand for.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// This order matches the WFGLD letters in GamePlayer's board, the five ability rows and
        /// both cell sprite arrays.
        /// </summary>
        static readonly string[] Colours = { "Water", "Fire", "Wood", "Light", "Dark" };
        /// <summary>Set when the warning animation plays; the screen shows it once.</summary>
        public static bool warning;

        public static void Register(int spawnType, int npc)
        {
            EnginePlayer.RegisterScene("Login", Login);
            EnginePlayer.RegisterScene("Battle", Battle);
            // The spawn settings are captured by the lambda and applied each time Benchmark03 is
            // built.
            EnginePlayer.RegisterScene("Benchmark03", () => Benchmark(spawnType, npc));
            Prefabs();
        }

        /// <summary>Board point i: row i/7 from the top, column i%7.</summary>
        public static Vector3 PointPosition(int i) => new Vector3((i % 7 - 3) * 0.9f, 3.1f - i / 7 * 0.9f, 0);

        static GameObject Obj(string name, Transform parent = null, bool active = true, string tag = "Untagged")
        {
            GameObject o = new GameObject(name) { tag = tag };
            // SetParent with false keeps the local values, so a child starts at its parent's
            // position; a null parent leaves the object at the root.
            o.transform.SetParent(parent, false);
            // Activation comes last, after the tag and parent are set.
            o.SetActive(active);
            return o;
        }

        static Text Label(string name, Transform parent) => Obj(name, parent).AddComponent<Text>();

        /// <summary>
        /// Each sprite carries one of the given names, which is what GamePlayer prints for it.
        /// </summary>
        static Sprite[] Sprites(params string[] names) => System.Array.ConvertAll(names, n => new Sprite(n));

        static Camera CameraAndEventSystem()
        {
            // The MainCamera tag is what lets Camera.main find this camera for GamePlayer's drags
            // and viewport line.
            GameObject o = Obj("Main Camera", tag: "MainCamera");
            o.transform.position = new Vector3(0, 0, -10);
            o.AddComponent<K_CameraRange>();
            Obj("EventSystem").AddComponent<EventSystem>();
            return o.AddComponent<Camera>();
        }

        static void Login()
        {
            CameraAndEventSystem();
            GameObject controller = Obj("K_Controller");
            // The loading cover starts inactive, and GamePlayer accepts tap only while it stays
            // so.
            controller.AddComponent<K_Controller>().loadingSceneAnim = Obj("LoadingCover", controller.transform, false).AddComponent<Animator>();
        }

        static void Benchmark(int spawnType, int npc)
        {
            Benchmark03 benchmark = Obj("Benchmark03").AddComponent<Benchmark03>();
            benchmark.SpawnType = spawnType;
            benchmark.NumberOfNPC = npc;
            // GamePlayer's TextMesh labels print this font's name.
            benchmark.TheFont = new Font { name = "Arial" };
        }

        static void Battle()
        {
            CameraCtrl shake = CameraAndEventSystem().gameObject.AddComponent<CameraCtrl>();
            shake.anim = shake.gameObject.AddComponent<Animator>();

            GameController gc = Obj("GameController").AddComponent<GameController>();
            Transform ui = Obj("HUD").transform;
            gc.waveText = Label("Wave", ui);
            gc.roundText = Label("Round", ui);
            gc.goldText = Label("Gold", ui);
            gc.getGold = Obj("GetGold", ui, false);
            gc.perfect = Obj("Perfect", ui, false);
            gc.perfectAttackEffect = Obj("PerfectAttackEffect", null, false);
            gc.downBg = Obj("DownBg", ui, false);
            gc.warningAnim = Obj("Warning", ui).AddComponent<Animator>();
            // The callback only sets the static flag; it is cleared by whoever reads it.
            gc.warningAnim.onPlay = (a, state) => warning = true;
            gc.gameOverPanel = Obj("GameOverPanel", null, false);
            gc.gameOverText = Label("GameOverText", gc.gameOverPanel.transform);
            gc.breakGameConfirmPanel = Obj("BreakGameConfirmPanel", null, false);

            gc.cellSprite = Sprites(Colours);
            gc.cellFriendSprite = Sprites(System.Array.ConvertAll(Colours, c => c + "Friend"));
            // 49 points for the 7x7 board, each placed by PointPosition so that point i sits at
            // row i/7, column i%7; point 8 is at x -1.8, y 2.2.
            gc.point = new SPoint[49];
            for (int i = 0; i < 49; i++)
            {
                gc.point[i] = new SPoint { pointTrans = Obj("Point" + i).transform };
                gc.point[i].pointTrans.position = PointPosition(i);
            }
            gc.lineCtrl = Line("Line");
            gc.lineCtrl.gameObject.AddComponent<Rigidbody2D>();
            // The drag line exists but starts hidden.
            gc.lineCtrl.gameObject.SetActive(false);

            // One ability row per colour, in Colours order, each under an HUD object named for its
            // colour.
            gc.uICellAbility = new SUIBeadAbility[5];
            for (int i = 0; i < 5; i++)
            {
                Transform row = Obj(Colours[i], ui).transform;
                gc.uICellAbility[i] = new SUIBeadAbility
                {
                    levelText = Label("Level", row), atkText = Label("Atk", row), skillText = Label("Skill", row),
                    goldText = Label("Cost", row), anim = row.gameObject.AddComponent<Animator>(),
                };
            }

            SkillEnergyCtrl skill = gc.skillEnergyCtrl = Obj("SkillEnergy", ui).AddComponent<SkillEnergyCtrl>();
            skill.image = skill.gameObject.AddComponent<Image>();
            // The energy gauge starts empty.
            skill.image.fillAmount = 0;
            skill.energyText = Label("Energy", skill.transform);
            skill.anim = skill.gameObject.AddComponent<Animator>();
            skill.energyTextAnim = skill.energyText.gameObject.AddComponent<Animator>();
            skill.selectCellPanelAnim = Obj("SelectCellPanel", null, false).AddComponent<Animator>();

            ComboCtrl combo = gc.comboCtrl = Obj("Combo", ui).AddComponent<ComboCtrl>();
            combo.anim = combo.gameObject.AddComponent<Animator>();
            combo.comboText = combo.gameObject.AddComponent<K_SpriteText>();
            combo.comboText.numberSprite = Sprites("0", "1", "2", "3", "4", "5", "6", "7", "8", "9");
            combo.comboText.digit = new SpriteRenderer[3];
            // Three digit renderers, all hidden until K_SpriteText.SetText shows one per digit, so
            // numbers up to 999 show in full.
            for (int i = 0; i < 3; i++) combo.comboText.digit[i] = Obj("Digit" + i, combo.transform, false).AddComponent<SpriteRenderer>();

            SelectModeCtrl select = gc.selectModeCtrl = Obj("SelectModeCtrl").AddComponent<SelectModeCtrl>();
            // Created active, so Battle opens on mode selection.
            select.panel = Obj("SelectModePanel");
            select.selectModePanelAnim = select.panel.AddComponent<Animator>();
            select.blockBg = Obj("BlockBg", null, false);
            select.contentText = Label("ContentText", select.panel.transform);
            select.endlessHighestWaveText = Label("EndlessHighestWaveText", select.panel.transform);
            select.stageItemSprite = Sprites("Locked", "Open", "Cleared");
            // Twenty buttons named StageBtn1 to StageBtn20, matching the 1 to 20 range of
            // GamePlayer's stage command.
            select.stageBtns = new Button[20];
            for (int i = 0; i < 20; i++)
            {
                GameObject button = Obj("StageBtn" + (i + 1), select.panel.transform);
                button.AddComponent<Image>();
                select.stageBtns[i] = button.AddComponent<Button>();
            }

            TeachCtrl teach = Obj("TeachCtrl").AddComponent<TeachCtrl>();
            teach.teachPanel = Obj("TeachPanel", null, false);
            teach.teachPage = new GameObject[6];
            // Six tutorial pages, all hidden at first; GamePlayer reports the first active one.
            for (int i = 0; i < 6; i++) teach.teachPage[i] = Obj("TeachPage" + (i + 1), teach.teachPanel.transform, false);
            teach.teachTexts = new Text[7];
            for (int i = 0; i < 7; i++) teach.teachTexts[i] = Label("TeachText" + (i + 1), teach.teachPanel.transform);

            gc.settingCtrl = Obj("SettingCtrl").AddComponent<SettingCtrl>();
            gc.settingCtrl.teachCtrl = teach;
            // The settings panel starts hidden, so the board's setting command is not covered by
            // it.
            gc.settingCtrl.settingPanel = Obj("SettingPanel", null, false);
        }

        static LineCtrl Line(string name)
        {
            GameObject o = Obj(name);
            o.transform.localScale = new Vector3(0.2f, 0.2f, 1);
            LineCtrl line = o.AddComponent<LineCtrl>();
            line.spriteRenderer = o.AddComponent<SpriteRenderer>();
            line.boxCollider = o.AddComponent<BoxCollider2D>();
            return line;
        }

        static void Prefabs()
        {
            EnginePlayer.Asset("Prefab/Cell", Cell);
            // One factory per eCancerCell value, at Prefab/CancerCell plus the value's name; each
            // foreach iteration has its own role variable, so each path builds its own role.
            foreach (CancerCellBase.eCancerCell role in System.Enum.GetValues<CancerCellBase.eCancerCell>())
                EnginePlayer.Asset("Prefab/CancerCell" + role, () => CancerCell(role));
            EnginePlayer.Asset("Prefab/LineLink", () => Line("LineLink").gameObject);
            foreach (string name in new[] { "Water", "Fire", "Wood", "Light", "Dark", "SkillSelectTarget" })
                EnginePlayer.Asset("Prefab/" + name, () => Obj(name));
            EnginePlayer.Asset("Prefab/TreatmentEffect", () =>
            {
                TreatmentEffectCtrl effect = Obj("TreatmentEffect").AddComponent<TreatmentEffectCtrl>();
                effect.anim = effect.gameObject.AddComponent<Animator>();
                effect.trans = effect.transform;
                return effect.gameObject;
            });
            EnginePlayer.Asset("Prefab/GetSkillEnergy", () => Obj("GetSkillEnergy").AddComponent<GetSkillEnergyCtrl>().gameObject);
            // Every eAudio member gets a clip at Audio/ plus its name, the path
            // K_AudioManager.Play loads; Login is the extra title clip.
            foreach (eAudio audio in System.Enum.GetValues<eAudio>())
                EnginePlayer.Asset("Audio/" + audio, () => new AudioClip(audio.ToString()));
            EnginePlayer.Asset("Audio/Login", () => new AudioClip("Login"));
        }

        static GameObject Cell()
        {
            // Tagged Cell, with Enemy and Friend children tagged to match.
            GameObject o = Obj("Cell", tag: "Cell");
            CellCtrl cell = o.AddComponent<CellCtrl>();
            cell.spriteRenderer = o.AddComponent<SpriteRenderer>();
            cell.anim = o.AddComponent<Animator>();
            // The End clip takes the enemy and friend marks off; a cell appears without them.
            System.Action<Animator> unmark = a =>
            {
                CellCtrl c = a.GetComponent<CellCtrl>();
                c.enemy.SetActive(false);
                c.friend.SetActive(false);
            };
            cell.anim.onBool = (a, name, value) => { if (name == "End" && value) unmark(a); };
            cell.anim.onPlay = (a, state) => { if (state == "Appear") unmark(a); };
            cell.boxCollider2D = o.AddComponent<BoxCollider2D>();
            // A 0.8 square box on the 0.9 grid leaves a 0.1 gap between neighbouring cells.
            cell.boxCollider2D.size = new Vector2(0.8f, 0.8f);
            cell.enemy = Obj("Enemy", o.transform, false, "Enemy");
            cell.enemyCC2D = cell.enemy.AddComponent<CircleCollider2D>();
            cell.enemyCC2D.radius = 0.35f;
            cell.friend = Obj("Friend", o.transform, false, "Friend");
            cell.friendSpriteRenderer = cell.friend.AddComponent<SpriteRenderer>();
            cell.friend.AddComponent<CircleCollider2D>().radius = 0.35f;
            cell.selectEffect = Obj("SelectEffect", o.transform, false);
            return o;
        }

        static GameObject CancerCell(CancerCellBase.eCancerCell role)
        {
            GameObject o = Obj("CancerCell" + role, tag: "CancerCell");
            // Normal and Treatment get their own classes; every other role gets CancerCellDefense.
            CancerCellBase cc = role == CancerCellBase.eCancerCell.Normal ? o.AddComponent<CancerCellNormal>()
                : role == CancerCellBase.eCancerCell.Treatment ? o.AddComponent<CancerCellTreatment>() : o.AddComponent<CancerCellDefense>();
            cc.role = role;
            cc.anim = o.AddComponent<Animator>();
            // Appear grows the cell to full size; Death ends with the Anim_Death event.
            cc.anim.onPlay = (a, state) =>
            {
                if (state == "Appear") a.transform.localScale = Vector3.one;
                if (state == "Death") a.GetComponent<CancerCellBase>().Anim_Death();
            };
            o.AddComponent<CircleCollider2D>().radius = 0.4f;
            // This TextMeshPro sits on the cancer cell itself, so GamePlayer's Label skips it.
            cc.textMeshPro = o.AddComponent<TextMeshPro>();
            cc.iceGO = Obj("Ice", o.transform, false);
            cc.iceText = cc.iceGO.AddComponent<TextMeshPro>();
            if (cc is CancerCellDefense defense)
            {
                defense.block = Obj("Block", o.transform, false);
                // BlockCell is active from the start; its sprite, once set, is what Describe
                // prints after /.
                GameObject blockCell = Obj("BlockCell", o.transform);
                defense.blockCellAnim = blockCell.AddComponent<Animator>();
                defense.blockCellSR = blockCell.AddComponent<SpriteRenderer>();
            }
            return o;
        }
    }
}
