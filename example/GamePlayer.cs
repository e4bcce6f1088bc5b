/*
 * Drives the game without a person at the screen. The constructor resets the engine player, sets
 * the resolution, seeds the random state when asked, registers the scenes and starts one. Run
 * splits each typed command and hands it to Do, which checks the scene and the panels in view,
 * then either presses the matching controller method or simulates a mouse drag. Frames then run
 * until idle, and Screen renders the board, texts, shown panels and labels as text. Battle
 * commands read the controller through gc, and the quit flag tells the caller to stop sending
 * commands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Plays the engine player's part: starts a scene, turns the player's commands into button presses
    /// and mouse moves, runs the frames and prints the screen as text.
    /// </summary>
    public class GamePlayer
    {
        /// <summary>
        /// Returned as the refusal for an empty line, an unknown word, a command used outside
        /// Battle, or arguments that fail their check.
        /// </summary>
        public const string Help = "Commands: tap, mode N, start, stage N, leaderboard, achievement, drag r,c r,c ..., tapcell r,c, " +
            "upgrade N, skill, skillcancel, setting, continue, teach, back, newgame, confirm yes|no, gameover, next, prev, restart, quit";

        /// <summary>
        /// Set only by the quit command; once true, Run runs no more frames and Program's loop
        /// stops reading.
        /// </summary>
        public bool quit;

        /// <summary>
        /// Register must come before Start, because Start takes a scene name that the registered
        /// builders answer to: Login, Battle or Benchmark03. Without a seed, the random state is
        /// left as it is.
        /// </summary>
        public GamePlayer(int? seed = null, string scene = "Login", int width = 720, int height = 1280, int spawnType = 0, int npc = 12)
        {
            EnginePlayer.Reset();
            UnityEngine.Screen.SetResolution(width, height, false);
            if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
            Scenes.Register(spawnType, npc);
            EnginePlayer.Start(scene);
            // Running until idle here means the first Screen call already shows the started scene.
            EnginePlayer.RunUntilIdle();
        }

        /// <summary>
        /// Read on every use rather than stored, so a reloaded Battle scene's controller is picked
        /// up.
        /// </summary>
        static GameController gc => GameController.instance;

        /// <summary>Runs one command, then frames until nothing is pending plus one second; returns the screen.</summary>
        public string Run(string line)
        {
            // Empty entries are dropped, so "mode   2" gives the words mode and 2, and a blank
            // line gives no words, which Do answers with Help.
            string refused = Do(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            if (!quit) EnginePlayer.RunUntilIdle();
            // A refusal is printed above the screen, which the refused command left unchanged.
            return refused == null ? Screen() : refused + "\n" + Screen();
        }

        string Do(string[] w)
        {
            if (w.Length == 0) return Help;
            // n is the second word as an integer, or -1 when that word is missing or not a number.
            // -1 fails every range check below, so "stage x" returns Help.
            int n = w.Length > 1 && int.TryParse(w[1], out int value) ? value : -1;
            switch (w[0])
            {
                case "quit":
                    EnginePlayer.Quit();
                    quit = true;
                    return null;
                case "tap":
                    // Tap starts loading only from Login and only while the loading cover is
                    // hidden, so a second tap during the load is refused.
                    if (EnginePlayer.sceneName != "Login" || K_Controller.instance.loadingSceneAnim.gameObject.activeSelf) return "Nothing to tap here.";
                    K_Controller.instance.LoadingScene();
                    return null;
            }
            // Every other command needs the Battle scene; quit and tap are the only commands that
            // work elsewhere.
            if (EnginePlayer.sceneName != "Battle") return Help;
            SelectModeCtrl select = gc.selectModeCtrl;
            SettingCtrl setting = gc.settingCtrl;
            TeachCtrl teach = setting.teachCtrl;
            SkillEnergyCtrl skill = gc.skillEnergyCtrl;
            switch (w[0])
            {
                // The press is wrapped in a lambda so it runs only after On has passed the 0 to 3
                // check; "mode 4" returns Help without calling OnSelectMode.
                case "mode": return OnMode(() => select.OnSelectMode(n), n >= 0 && n < 4);
                case "start": return OnMode(select.OnGameStartBtn);
                // A locked stage button does nothing.
                case "stage": return OnMode(() => { if (select.stageBtns[n - 1].interactable) select.OnStageItemBtn(n - 1); }, n >= 1 && n <= 20);
                case "leaderboard": return OnMode(select.OnLeaderboardBtn);
                case "achievement": return OnMode(select.OnAchievementBtn);
                case "next": return On(teach.teachPanel, () => teach.OnTeachPageBtn(1));
                case "prev": return On(teach.teachPanel, () => teach.OnTeachPageBtn(-1));
                case "continue": return On(setting.settingPanel, setting.OnContinueBtn);
                case "teach": return On(setting.settingPanel, setting.OnTeachBtn);
                case "back": return On(setting.settingPanel, setting.OnGoBackSelectModeBtn);
                case "newgame": return On(setting.settingPanel, setting.OnNewGameBtn);
                // The check tests the word count before reading w[1], so "confirm" alone gets
                // Help. "confirm yes" passes true and "confirm no" passes false.
                case "confirm": return On(gc.breakGameConfirmPanel, () => gc.OnGoBackSelectModeConfirmBtn(w[1] == "yes"), w.Length == 2 && (w[1] == "yes" || w[1] == "no"));
                case "gameover": return On(gc.gameOverPanel, setting.OnGameOverGoBackSelectModeBtn);
                case "skillcancel": return On(skill.selectCellPanelAnim.gameObject, skill.OnUseSkillCancelBtn);
                // restart is gated only on the GameController object being active, not on the
                // covering panels.
                case "restart": return On(gc.gameObject, gc.OnNewGameBtn);
                case "setting": return OnBoard(gc.OnSettingBtn);
                case "skill": return OnBoard(skill.OnUseSkillBtn);
                case "upgrade": return OnBoard(() => gc.OnStrengthenCellBtn(n), n >= 0 && n < 5);
                case "drag": return OnBoard(() => Drag(w.Skip(1).Select(Point).ToArray()), w.Length > 2 && w.Skip(1).All(IsPoint));
                // A one-point drag is a press and release on one cell.
                case "tapcell": return OnBoard(() => Drag(new[] { Point(w[1]) }), w.Length == 2 && IsPoint(w[1]));
            }
            return Help;
        }

        /// <summary>Presses a button of the given panel, if it is shown.</summary>
        static string On(GameObject panel, Action press, bool valid = true)
        {
            // The argument check comes first, so malformed input gets Help even when the panel is
            // hidden.
            if (!valid) return Help;
            if (!panel.activeInHierarchy) return panel.name + " is not shown.";
            press();
            return null;
        }

        /// <summary>Presses a button of the mode panel, unless the tutorial covers it.</summary>
        static string OnMode(Action press, bool valid = true)
        {
            GameObject teach = gc.settingCtrl.teachCtrl.teachPanel;
            // The tutorial check applies only to valid commands; invalid ones fall through to On,
            // which returns Help.
            return valid && teach.activeInHierarchy ? teach.name + " covers the mode panel." : On(gc.selectModeCtrl.panel, press, valid);
        }

        /// <summary>Presses a button of the board screen, unless a panel covers it.</summary>
        static string OnBoard(Action press, bool valid = true)
        {
            // Covers is scanned in order, so when the tutorial and the setting panel are both
            // shown, the tutorial is the one named.
            GameObject cover = Covers().FirstOrDefault(p => p.activeInHierarchy);
            return cover == null ? On(gc.gameObject, press, valid) : cover.name + " covers the board.";
        }

        static GameObject[] Covers() => new[] { gc.settingCtrl.teachCtrl.teachPanel, gc.settingCtrl.settingPanel,
            gc.breakGameConfirmPanel, gc.gameOverPanel, gc.selectModeCtrl.panel };

        /// <summary>
        /// Accepts exactly one digit from 0 to 6, a comma, and one digit from 0 to 6; "7,0", "1,10"
        /// and "1, 2" are rejected.
        /// </summary>
        static bool IsPoint(string s) => Regex.IsMatch(s, "^[0-6],[0-6]$");
        /// <summary>
        /// Relies on IsPoint having passed: the characters at 0 and 2 are row and column, so "2,3"
        /// is point 2*7+3 = 17.
        /// </summary>
        static Vector3 Point(string s) => Scenes.PointPosition((s[0] - '0') * 7 + s[2] - '0');

        /// <summary>Presses on the first point, moves through the rest at most 0.1 unit a frame, releases.</summary>
        static void Drag(Vector3[] points)
        {
            Camera camera = Camera.main;
            Vector3 at = points[0];
            EnginePlayer.SetMouse(camera.WorldToScreenPoint(at), true);
            // The press gets a frame of its own before any movement, so the game sees the button
            // go down at the first point.
            EnginePlayer.Frame();
            foreach (Vector3 next in points.Skip(1))
            {
                // Each leg is cut into frames of at most 0.1 world units. A leg of 0.25 takes
                // ceil(2.5) = 3 frames, at 1/3, 2/3 and 3/3 of the way; a repeated point gives 0
                // steps and no frames.
                int steps = (int)Math.Ceiling(Vector3.Distance(at, next) / 0.1f);
                for (int i = 1; i <= steps; i++)
                {
                    EnginePlayer.SetMouse(camera.WorldToScreenPoint(Vector3.Lerp(at, next, i / (float)steps)), true);
                    EnginePlayer.Frame();
                }
                at = next;
            }
            // The release happens at the last point, in one more frame.
            EnginePlayer.SetMouse(camera.WorldToScreenPoint(at), false);
            EnginePlayer.Frame();
        }

        public string Screen()
        {
            StringBuilder s = new StringBuilder();
            s.AppendLine("== " + EnginePlayer.sceneName + " ==");
            if (EnginePlayer.sceneName == "Battle") Board(s);
            Texts(s);
            List<string> shown = new List<string>();
            // Unity's object test is false when no K_Controller exists, so scenes without one add
            // nothing here.
            if (K_Controller.instance && K_Controller.instance.loadingSceneAnim.gameObject.activeSelf) shown.Add("LoadingCover");
            if (EnginePlayer.sceneName == "Battle") Panels(shown);
            if (shown.Count > 0) s.AppendLine("Shown: " + string.Join(", ", shown));
            // Identical labels are grouped and counted, giving lines such as "3 x TextMeshPro
            // ...".
            foreach (var label in EnginePlayer.sceneObjects.Where(o => o.activeInHierarchy).Select(Label).Where(l => l != null).GroupBy(l => l))
                s.AppendLine(label.Count() + " x " + label.Key);
            if (Camera.main) s.AppendLine("Viewport: " + Camera.main.rect);
            return s.ToString();
        }

        static void Board(StringBuilder s)
        {
            s.AppendLine("Board (W water, F fire, G wood, L light, D dark; [N|T|D hp *ice /blocked] cancer cell; * linked, + friend, ! enemy):");
            for (int row = 0; row < 7; row++)
            {
                // Each row starts with its number; cells are padded to 12 characters and the
                // trailing padding is trimmed.
                StringBuilder line = new StringBuilder(row + " ");
                // Row r, column c is gc.point[r*7+c], the same index Point builds from "r,c".
                for (int col = 0; col < 7; col++) line.Append(Describe(gc.point[row * 7 + col]).PadRight(12));
                s.AppendLine(line.ToString().TrimEnd());
            }
        }

        static string Describe(SPoint p)
        {
            if (p.isBoss && p.bossCtrl)
            {
                CancerCellBase b = p.bossCtrl;
                // Prints the role's first letter, then the hp, then, when frozen, * and the ice
                // text: a Normal cell with 120 hp and ice text 2 shows [N120*2].
                string text = "[" + b.role.ToString()[0] + b.hp + (b.isIceEnable ? "*" + b.iceText.text : "");
                if (b is CancerCellDefense d && d.blockCellSR.sprite) text += "/" + d.blockCellSR.sprite.name[0];
                return text + "]";
            }
            if (!p.cellCtrl) return ".";
            CellCtrl c = p.cellCtrl;
            // The attribute value indexes "WFGLD", so a linked, friendly Fire cell prints F*+.
            return "WFGLD"[(int)c.cellAttributes] + (c.isLink ? "*" : "") + (c.friend.activeSelf ? "+" : "") + (c.enemy.activeSelf ? "!" : "");
        }

        // Every active text, those of one parent on one line; rich-text tags are drawn, not shown.
        static void Texts(StringBuilder s)
        {
            IEnumerable<Text> texts = EnginePlayer.sceneObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Text>()).Where(t => t != null && t.enabled);
            foreach (IGrouping<string, Text> group in texts.GroupBy(t => t.transform.parent == null ? "" : t.transform.parent.gameObject.name + ": "))
                s.AppendLine(group.Key + string.Join(", ", group.Select(t => t.gameObject.name + " \"" + Regex.Replace(t.text, "<[^>]*>", "").Replace("\n", " / ") + "\"")));
        }

        static void Panels(List<string> shown)
        {
            TeachCtrl teach = gc.settingCtrl.teachCtrl;
            foreach (GameObject panel in Covers().Append(gc.skillEnergyCtrl.selectCellPanelAnim.gameObject).Where(p => p.activeInHierarchy))
                shown.Add(panel == teach.teachPanel ? "TeachPanel page " + (Array.FindIndex(teach.teachPage, p => p.activeSelf) + 1) : panel.name);
            if (gc.perfect.activeSelf) shown.Add("Perfect");
            if (gc.getGold.activeSelf) shown.Add("GetGold");
            if (Scenes.warning) shown.Add("Warning");
            // Cleared right after it is read, so each warning appears in one screen only.
            Scenes.warning = false;
            int targets = EnginePlayer.sceneObjects.Count(o => o.name == "SkillSelectTarget" && o.activeSelf);
            if (targets > 0) shown.Add(targets + " skill targets");
            SelectModeCtrl select = gc.selectModeCtrl;
            // The panel's "Stage" clip shows the stage list.
            if (select.panel.activeSelf && select.selectModePanelAnim.GetCurrentAnimatorStateInfo(0).IsName("Stage"))
                shown.Add("Stages " + string.Join(" ", select.stageBtns.Select((b, i) => i + 1 + ":" + b.image.sprite.name)));
        }

        // Benchmark03's labels, with either renderer.
        static string Label(GameObject o)
        {
            // TextMeshPro on or under a cancer cell is left out, since Describe already shows that
            // cell on the board.
            if (o.GetComponent<TextMeshPro>() is TextMeshPro tmp && !o.GetComponent<CancerCellBase>() && !o.GetComponentInParent<CancerCellBase>())
                return $"TextMeshPro \"{tmp.text}\" size {tmp.fontSize} {tmp.alignment} colour {Rgb(tmp.color)} at {o.transform.position}";
            if (o.GetComponent<TextMesh>() is TextMesh mesh)
                return $"TextMesh \"{mesh.text}\" size {mesh.fontSize} {mesh.anchor} colour {Rgb(mesh.color)} font {mesh.font.name} at {o.transform.position}";
            return null;
        }

        /// <summary>
        /// Alpha is left out and each channel has at most two decimals, so pure red prints (1, 0,
        /// 0).
        /// </summary>
        static string Rgb(Color c) => $"({c.r:0.##}, {c.g:0.##}, {c.b:0.##})";
    }
}
