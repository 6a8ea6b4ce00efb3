/*
 * Runs a timed puzzle in which the player drags the pieces listed in MiniGameData onto a doll and
 * must place them in a set order. The constructor builds the doll from prefabs, gives the pieces
 * shuffled start slots and shows an intro message; its callback OnEndMessage starts a delay that
 * Update counts before play begins. Each drop goes through OnPieceDrop, which swaps in hero parts
 * or a new center body, moves the targets and counts placements. Update drives the countdown and
 * the event generator, OnGUI runs the end sequence once, the scheduled events show closing
 * messages, and OnEndLastMessage picks the win popup or the return delay.
 */
using UnityEngine;
using pumpkin.events;
using pumpkin.display;
using System.Collections.Generic;
using Obnotia.Core;
using Obnotia.Game;
using Game;
using Gui;
using Obnotia.Utils;

/*this is the main class, it reads the data and creates the game accordingly
 * it also contains the game logic i.e. when the game ends(win,lose,timeout) and how it reaches that points*/
namespace Minigame
{
    public class MiniGameDemo : SGame, SIEventObserver
    {
        /// <summary>
        /// ST_LOADING lasts until the start delay passes and ST_PLAYING while the countdown runs;
        /// the other three are end states that OnGUI turns into an end sequence.
        /// </summary>
        private enum State
        {
            ST_LOADING = 1,
            ST_PLAYING = 2,
            ST_TIMEOUT = 3,
            ST_WIN = 4,
            ST_OUT_ORDER = 5
        };

        /// <summary>
        /// Values equal a DraggablePiece's idPiece; the first five are single parts with their own
        /// doll object, the last three are sections of the center body.
        /// </summary>
        private enum Piece
        {
            HEAD = 0,
            ARM_LEFT = 1,
            ARM_RIGHT = 2,
            LEG_LEFT = 3,
            LEG_RIGHT = 4,
            BODY_UP = 5,
            BODY_MIDDLE = 6,
            BODY_DOWN = 7,
        }

        /// <summary>
        /// Each value matches the suffix of the center-body prefab shown in that state: INIT 0 is
        /// INIT_BODY "_00", UP_DOWN 5 is BODY + 05 "_05", ALL 7 is "_07".
        /// </summary>
        private enum BodyState
        {
            INIT = 0,
            UP = 1,
            MIDDLE = 2,
            DOWN = 3,
            UP_MIDDLE = 4,
            UP_DOWN = 5,
            MIDDLE_DOWN = 6,
            ALL = 7,
        }

        //consts
        private const int PIECES = 8;
        /// <summary>
        /// Piece indices below this have a slot in m_heroParts and m_heroPartTypes; indices from
        /// here up to PIECES are body sections.
        /// </summary>
        private const int SINGLE_PIECES = 5;
        /// <summary>
        /// These delays use the same unit as dt and m_timer; Update counts the start delay itself,
        /// and the other three are passed to ScheduleEvent for the closing events.
        /// </summary>
        private const int TIME_FOR_GAME_START = 1400;
        private const int TIME_FOR_LOSE_ANIMATION = 2100;
        private const int TIME_FOR_WIN_ANIMATION = 2500;
        private const int TIME_FOR_TIMEOUT = 500;

        //paths
        private const string PATH = "minigame/";
        /// <summary>
        /// OnStateChange completes this name by appending an integer: BODY + 04 gives
        /// "pf_bymax_2d_body_04", because the literal 04 is formatted as "4".
        /// </summary>
        private const string BODY = PATH + "pf_bymax_2d_body_0";
        private const string INIT_BODY = PATH + "pf_bymax_2d_body_00";
        private const string TARGET = PATH + "Target";
        private const string BAYMAX_ANIM_APPEAR = PATH + "pf_baymax_2d_animation_appear";
        private const string BAYMAX_ANIM_WIN = PATH + "pf_baymax_2d_animation_win";
        private const string BAYMAX_ANIM_LOSE = PATH + "pf_baymax_2d_animation_lose";
        private const string HIRO_ANIM = PATH + "pf_minigame_hiro";

        //names of files
        string[] GuiPieces = { "pf_gui_selectpiece_head", "pf_gui_selectpiece_arm_l", "pf_gui_selectpiece_arm_r",
                                 "pf_gui_selectpiece_leg_r", "pf_gui_selectpiece_leg_l", "pf_gui_selectpiece_body_up",
                                 "pf_gui_selectpiece_body_middle", "pf_gui_selectpiece_body_down" };

        string[] NormalPieces = { "pf_bymax_normal_2d_head", "pf_bymax_normal_2d_arm_l", "pf_bymax_normal_2d_arm_r",
                                    "pf_bymax_normal_2d_leg_l", "pf_bymax_normal_2d_leg_r" };

        string[] HeroPieces = { "pf_bymax_hero_2d_head", "pf_bymax_hero_2d_arm_l", "pf_bymax_hero_2d_arm_r",
                                  "pf_bymax_hero_2d_leg_r", "pf_bymax_hero_2d_leg_l" };//order is different

        //names of bones
        string[] Bones = { "Bone_01/Bone_spine_03/Bone_spine_02/Bone_spine_01/Bone_link_head",
                             "Bone_01/Bone_spine_03/Bone_spine_02/Bone_spine_01/Bone_clavicle_l/Bone_link_arm_l",
                             "Bone_01/Bone_spine_03/Bone_spine_02/Bone_spine_01/Bone_clavicle_r/Bone_link_arm_r",
                             "Bone_01/Bone_huckle_r/Bone_link_leg_r", "Bone_01/Bone_huckle_l/Bone_link_leg_l",
                             "Bone_collide_body_up", "Bone_collide_body_middle", "Bone_collide_body_down" };

        /// <summary>
        /// TargetBones[i] is looked up inside m_heroParts[i], so a single piece's target follows
        /// that part whenever it is rebuilt.
        /// </summary>
        string[] TargetBones = { "Bone_head/Bone_collide", "Bone_upperarm_l/Bone_lowerarm_l", "Bone_upperarm_r/Bone_collide",
                                   "Bone_upperleg_l/Bone_collide", "Bone_upperleg_r/Bone_collide" };

        //miscelaneous
        protected const int EV_TIME_TO_WIN = 1;
        protected const int EV_TIME_TO_LOSE = 2;
        protected const int EV_TIMEOUT = 3;
        protected const int EV_SHOW_HINT = 4;

        private GuiHudMinigame m_hud;//here lies all the data regarding the time and pieces
        private MovieClip m_canvasHud;
        private int m_order;//the order the pieces must be put into place
        /// <summary>
        /// Starts at the number of pieces and reaches zero on the last accepted drop, which ends
        /// the game.
        /// </summary>
        private int m_piecesToDrop;
        private float m_timer;//the countdown to set to zero
        /// <summary>
        /// Held at a large negative value until OnEndMessage sets it to 0, so the start delay only
        /// begins once the intro message is over.
        /// </summary>
        private System.Single m_timerToStart;
        /// <summary>
        /// Latches: once a drop is out of order it stays false for the rest of the game.
        /// </summary>
        private bool m_correctOrder;
        private State m_state;//state of the game logic
        private BodyState m_bodyState;//state of the minigame body

        private GameObject m_centerBody;//center body of baymax
        private GameObject[] m_heroParts;//parts of the doll
        private int[] m_heroPartTypes;//type of each doll part
        private int[] m_indexParts;//index of the movieclip pieces, so i can set the hint better
        private Transform[] m_bodyPoints;//every point where a piece is located, including center body
        private Vector3 m_centerBodyPosition;

        private int m_skipTimer;//frames left before the timer display is refreshed again

        private GameObject m_baymaxAppear;//animations of baymax
        private GameObject m_baymaxWin;
        private GameObject m_baymaxLose;
        private MiniGameHiro m_hiroAnimation;//animation of hiro

        protected SEventGenerator m_events;

        /// <summary>
        /// Entry i is the piece with idPiece i, so it lines up by index with Bones, TargetBones and
        /// m_bodyPoints.
        /// </summary>
        private static List<DraggablePiece> m_pieces;
        /// <summary>
        /// Set by the end handlers so OnGUI runs an end sequence only once.
        /// </summary>
        private bool m_ended;

        private ClipEffect m_effectMessage;//message about and pre-game and post-game mechanics
        /*---------------------------------------------------------------------------------------------------*/
        public MiniGameDemo(MovieClip canvas, MovieClip canvasHud, string nameClipHud)
        {
            m_canvasHud = canvasHud;

            //set hud
            m_hud = new GuiHudMinigame(nameClipHud);
            m_canvasHud.addChild(m_hud.clip);

            //set pieces
            List<Vector3> dollPositions = new List<Vector3>();
            List<int> ind = new List<int>();
            int i;
            // The number of pieces comes from MiniGameData; because later code indexes GuiPieces
            // and m_bodyPoints with i, the count can be at most PIECES.
            for (i = 0; i < MiniGameData.pieces.Count; i++)//creation of lists, one for the dragged objects and one for the rest pieces of baymax
            {
                dollPositions.Add(new Vector3(MiniGameData.pieces[i].x, MiniGameData.pieces[i].y, 0f));

                ind.Add(i);
            }

            //shuffle dollPositions
            SCommon.ShuffleArray(ind);

            //set body state
            m_bodyState = BodyState.INIT;
            m_centerBodyPosition = new Vector3(MiniGameData.centerX, MiniGameData.centerY);
            //create doll
            m_centerBody = SApplication.Instantiate(INIT_BODY, m_centerBodyPosition);
            // Bone transforms must be read before AssembleDoll, which places each part at
            // m_bodyPoints[i].
            UpdateBodyPoints();
            m_heroParts = new GameObject[SINGLE_PIECES];
            m_heroPartTypes = new int[SINGLE_PIECES];
            for (i = 0; i < SINGLE_PIECES; i++)
            {
                m_heroPartTypes[i] = 0;
                m_heroParts[i] = null;
            }

            AssembleDoll();

            //reordering pieces
            m_indexParts = new int[dollPositions.Count];
            m_pieces = new List<DraggablePiece>();
            for (i = 0; i < dollPositions.Count; i++)
            {
                GameObject target = null;
                GameObject dragObject = SApplication.Instantiate(PATH + GuiPieces[i], dollPositions[ind[i]]);

                // Body sections get their target at a body bone now; single parts wait until
                // AssembleDoll has created the doll parts whose bones they use.
                if (i >= SINGLE_PIECES)
                {
                    target = SApplication.Instantiate(TARGET, m_bodyPoints[i].position);
                }

                DraggablePiece p = new DraggablePiece(this, i, MiniGameData.pieces[i].order, dragObject, target);
                m_pieces.Add(p);

                // Maps each order step to the start slot of the piece expected at that step, which
                // EV_SHOW_HINT passes to the HUD; each order must lie within 0 to Count-1 to index
                // this array.
                m_indexParts[MiniGameData.pieces[i].order] = ind[i];
            }

            //finally set the targets of the single pieces
            for (i = 0; i < SINGLE_PIECES; i++)
            {
                Transform targetPoint = SApplication.FindBone(m_heroParts[i], TargetBones[i]);
                GameObject target = SApplication.Instantiate(TARGET, targetPoint.position);
                m_pieces[i].target = target;
            }
            

            //set animations
            Vector3 appearPos = new Vector3(MiniGameData.centerX, MiniGameData.centerY + 40f);
            m_baymaxAppear = SApplication.Instantiate(BAYMAX_ANIM_APPEAR, appearPos);
            // The animations are created hidden; OnEndMessage, DoWin and DoOutOrder activate them.
            m_baymaxAppear.SetActive(false);

            Vector3 winPos = new Vector3(MiniGameData.centerX, MiniGameData.centerY + 20f);
            m_baymaxWin = SApplication.Instantiate(BAYMAX_ANIM_WIN, winPos);
            m_baymaxWin.SetActive(false);

            Vector3 losePos = new Vector3(MiniGameData.centerX, MiniGameData.centerY + 20f);
            m_baymaxLose = SApplication.Instantiate(BAYMAX_ANIM_LOSE, losePos);
            m_baymaxLose.SetActive(false);

            Vector3 heroPos = new Vector3(MiniGameData.centerHiroX, MiniGameData.centerHiroY);
            GameObject hiro = SApplication.Instantiate(HIRO_ANIM, new Vector3(0f, 0f, 0f));
            m_hiroAnimation = new MiniGameHiro(hiro, heroPos);

            // The doll and the pieces stay hidden during the intro; Update shows them when play
            // starts.
            ShowDoll(false);

            //The rest
            m_order = 0;

            // The countdown is kept in milliseconds and shown as seconds and hundredths: a time of
            // 12.5 gives 12500, displayed as "12" and "50".
            m_timer = MiniGameData.time * 1000.0f;
            int seconds = (int)(m_timer / 1000.0f);
            int millis = (int)((m_timer % 1000.0f) / 10);
            string s_sec = seconds > 9 ? seconds.ToString() : "0" + seconds;
            string s_milli = millis > 9 ? millis.ToString() : "0" + millis;
            m_hud.SetTimer(s_sec, s_milli);

            m_timerToStart = -999999f;

            //Show message; when done, start game
            m_effectMessage = GuiManager.instance.effectManager.Add("Swf/bh6_gui_elements.swf:mcGuiMinigamesMessages01" + Game.GameDemo.settings.suffixHebrew, 0f, 0f, m_hud.clip, 1, OnEndMessage);

            // A player whose max-level register is above zero gets the second intro text.
            if (Game.Stats.instance.GetRegister(Game.Stats.REG_MAX_LEVEL_PLAYED) > 0)
                m_effectMessage.AddGuiControl("text", "mcGuiMinigameMessage01", "", "STR_MINIGAME_INTRO2");
            else
                m_effectMessage.AddGuiControl("text", "mcGuiMinigameMessage01", "", "STR_MINIGAME_INTRO1");

            m_effectMessage.AddGuiControl("text", "mcGuiMinigameMessage01_2", "", "STR_MINIGAME_INTRO3");

            m_correctOrder = true;
            m_state = State.ST_LOADING;

            m_piecesToDrop = dollPositions.Count;

            m_skipTimer = 0;

            // The generator reports fired events back through OnEvent.
            m_events = new SEventGenerator(this);

            m_ended = false;
        }
        /*---------------------------------------------------------------------------------------------------*/
        public void OnEndMessage(ClipEffect efx)
        {
            // Runs when the intro ClipEffect ends; zeroing m_timerToStart lets Update count
            // TIME_FOR_GAME_START while the appear animation plays.
            Debug.Log("Message ended, now you can start minigame");
            m_baymaxAppear.SetActive(true);

            AudioManager.instance.PlaySoundRandomly("vo_bighero6_minigame_appear", "vo_bighero6_minigame_appear2");
            AudioManager.instance.PlaySound("snd_bighero6_minigame_appear", AudioManager.DEFAULT_FADE_TIME);

            m_timerToStart = 0f;
            m_effectMessage = null;
        }

        /*---------------------------------------------------------------------------------------------------*/
        public void OnEndLastMessage(ClipEffect efx)
        {
            // Runs when a closing message ends. m_state still holds the end state set by
            // OnPieceDrop or Update, so it chooses between the win popup and the wait passed to
            // LoadTimerToGame.
            switch (m_state)
            {
                case State.ST_WIN:
                    m_hud.SetSlotsVisible(false, false);
                    m_hud.AddPopup(typeof(GuiPopupMinigameWin), "Swf/bh6_gui_elements.swf:mcGuiPopupMinigameWin" + Game.GameDemo.settings.suffixHebrew, 0, 0, null);
                    break;
                case State.ST_OUT_ORDER:
                    m_hud.LoadTimerToGame(1700);
                    break;
                case State.ST_TIMEOUT:
                    m_hud.LoadTimerToGame(250);
                    break;
            }
            m_effectMessage = null;
        }
        /*---------------------------------------------------------------------------------------------------*/
        public bool IsGameActive()
        {
            // Only ST_PLAYING counts, so pieces ignore selections during the intro and after the
            // end.
            return m_state == State.ST_PLAYING;
        }

        /*---------------------------------------------------------------------------------------------------*/
        public void OnEvent(int idEvent, params object[] eventParams)
        {
            // Called from m_events.Update when a scheduled event is due.
            switch (idEvent)
            {
                case EV_TIME_TO_WIN:
                    AudioManager.instance.PlaySound("snd_bighero6_clearmission", AudioManager.DEFAULT_FADE_TIME);
                    m_effectMessage = GuiManager.instance.effectManager.Add("Swf/bh6_gui_elements.swf:mcGuiMinigamesMessages01" + Game.GameDemo.settings.suffixHebrew, 0f, 0f, m_hud.clip, 1, OnEndLastMessage);
                    m_effectMessage.AddGuiControl("text", "mcGuiMinigameMessage01", "", "STR_MINIGAME_YOU_WIN");
                    m_effectMessage.AddGuiControl("text", "mcGuiMinigameMessage01_2", "", "STR_MINIGAME_YOU_WIN2");
                    break;
                case EV_TIME_TO_LOSE:
                    AudioManager.instance.PlaySoundRandomly("vo_bighero6_minigame_miss","vo_bighero6_minigame_miss2");
                    m_effectMessage = GuiManager.instance.effectManager.Add("Swf/bh6_gui_elements.swf:mcGuiMinigamesMessages02" + Game.GameDemo.settings.suffixHebrew, 0f, 0f, m_hud.clip, 1, OnEndLastMessage);
                    m_effectMessage.AddGuiControl("text", "mcGuiMinigameMessage02", "", "STR_MINIGAME_YOU_LOSE2");
                    break;
                case EV_TIMEOUT:
                    m_effectMessage = GuiManager.instance.effectManager.Add("Swf/bh6_gui_elements.swf:mcGuiMinigamesMessages02" + Game.GameDemo.settings.suffixHebrew, 0f, 0f, m_hud.clip, 1, OnEndLastMessage);
                    m_effectMessage.AddGuiControl("text", "mcGuiMinigameMessage02", "", "STR_MINIGAME_YOU_LOSE");
                    break;
                case EV_SHOW_HINT:
                    // Covers a hint that fires after the last drop, when m_order equals the piece
                    // count.
                    if (m_order >= 0 && m_order < m_pieces.Count)
                        m_hud.ShowNextPiece(m_indexParts[m_order]);
                    break;
            }
        }
        /*---------------------------------------------------------------------------------------------------*/
        public void OnEventProgress(int idEvent, float time, float totalTime)
        {
        }

        /*---------------------------------------------------------------------------------------------------*/
        private void UpdateTime(bool skip = true)
        {
            m_skipTimer--;
            // Starting from 0, four calls take m_skipTimer to -1 through -4 and return; the fifth
            // reaches -5, refreshes the display and resets the counter. The HUD therefore updates
            // every fifth call unless skip is false.
            if (skip && m_skipTimer > -5)
                return;

            // With 3456 left, seconds is 3 and millis is 45, shown as "03" and "45".
            int seconds = (int)(m_timer / 1000.0f);
            int millis = (int)((m_timer % 1000.0f) / 10);
            string s_sec = seconds > 9 ? seconds.ToString() : "0" + seconds;
            string s_milli = millis > 9 ? millis.ToString() : "0" + millis;
            m_hud.SetTimer(s_sec, s_milli);

            m_skipTimer = 0;
        }

        /*---------------------------------------------------------------------------------------------------*/
        private void UpdateTargets()
        {
            int i;
            for (i = 0; i < m_pieces.Count; i++)
            {
                // Pieces already placed have a null target after OnTargetDrop.
                if (m_pieces[i].target == null)
                    continue;
                // Section targets follow bones of the center body, and single targets follow bones
                // inside the rebuilt doll parts, so AssembleDoll must run before this.
                if (i >= SINGLE_PIECES)
                    m_pieces[i].target.transform.position = m_bodyPoints[i].position;
                else
                {
                    Transform targetPoint = SApplication.FindBone(m_heroParts[i], TargetBones[i]);
                    m_pieces[i].target.transform.position = targetPoint.position;
                }
            }
        }

        /*---------------------------------------------------------------------------------------------------*/
        private bool OnStateChange(DraggablePiece piece)
        {
            // Advances the body-section state. A section that is not yet part of the body replaces
            // the center body with the prefab for the sections placed so far and returns true, so
            // OnPieceDrop re-reads bones and moves the targets. A single part leaves everything
            // unchanged and returns false. For example, UP followed by BODY_DOWN gives UP_DOWN and
            // "_05", and then BODY_MIDDLE gives ALL and "_07".
            switch (m_bodyState)
            {
                case BodyState.INIT:
                    switch ((Piece)piece.idPiece)
                    {
                        case Piece.BODY_UP:
                            m_bodyState = BodyState.UP;
                            // The old center body is destroyed before m_centerBody is overwritten,
                            // since the field holds only one body.
                            DestroyDoll();
                            m_centerBody = SApplication.Instantiate(BODY + 01, m_centerBodyPosition);
                            return true;
                        case Piece.BODY_MIDDLE:
                            m_bodyState = BodyState.MIDDLE;
                            DestroyDoll();
                            m_centerBody = SApplication.Instantiate(BODY + 02, m_centerBodyPosition);
                            return true;
                        case Piece.BODY_DOWN:
                            m_bodyState = BodyState.DOWN;
                            DestroyDoll();
                            m_centerBody = SApplication.Instantiate(BODY + 03, m_centerBodyPosition);
                            return true;
                        default:
                            break;
                    }
                    break;
                case BodyState.UP:
                    switch ((Piece)piece.idPiece)
                    {
                        case Piece.BODY_MIDDLE:
                            m_bodyState = BodyState.UP_MIDDLE;
                            DestroyDoll();
                            m_centerBody = SApplication.Instantiate(BODY + 04, m_centerBodyPosition);
                            return true;
                        case Piece.BODY_DOWN:
                            m_bodyState = BodyState.UP_DOWN;
                            DestroyDoll();
                            m_centerBody = SApplication.Instantiate(BODY + 05, m_centerBodyPosition);
                            return true;
                        default:
                            break;
                    }
                    break;
                case BodyState.MIDDLE:
                    switch ((Piece)piece.idPiece)
                    {
                        case Piece.BODY_UP:
                            m_bodyState = BodyState.UP_MIDDLE;
                            DestroyDoll();
                            m_centerBody = SApplication.Instantiate(BODY + 04, m_centerBodyPosition);
                            return true;
                        case Piece.BODY_DOWN:
                            m_bodyState = BodyState.MIDDLE_DOWN;
                            DestroyDoll();
                            m_centerBody = SApplication.Instantiate(BODY + 06, m_centerBodyPosition);
                            return true;
                        default:
                            break;
                    }
                    break;
                case BodyState.DOWN:
                    switch ((Piece)piece.idPiece)
                    {
                        case Piece.BODY_UP:
                            m_bodyState = BodyState.UP_DOWN;
                            DestroyDoll();
                            m_centerBody = SApplication.Instantiate(BODY + 05, m_centerBodyPosition);
                            return true;
                        case Piece.BODY_MIDDLE:
                            m_bodyState = BodyState.MIDDLE_DOWN;
                            DestroyDoll();
                            m_centerBody = SApplication.Instantiate(BODY + 06, m_centerBodyPosition);
                            return true;
                        default:
                            break;
                    }
                    break;
                case BodyState.UP_MIDDLE:
                    switch ((Piece)piece.idPiece)
                    {
                        case Piece.BODY_DOWN:
                            m_bodyState = BodyState.ALL;
                            DestroyDoll();
                            m_centerBody = SApplication.Instantiate(BODY + 07, m_centerBodyPosition);
                            return true;
                        default:
                            break;
                    }
                    break;
                case BodyState.UP_DOWN:
                    switch ((Piece)piece.idPiece)
                    {
                        case Piece.BODY_MIDDLE:
                            m_bodyState = BodyState.ALL;
                            DestroyDoll();
                            m_centerBody = SApplication.Instantiate(BODY + 07, m_centerBodyPosition);
                            return true;
                        default:
                            break;
                    }
                    break;
                case BodyState.MIDDLE_DOWN:
                    switch ((Piece)piece.idPiece)
                    {
                        case Piece.BODY_UP:
                            m_bodyState = BodyState.ALL;
                            DestroyDoll();
                            m_centerBody = SApplication.Instantiate(BODY + 07, m_centerBodyPosition);
                            return true;
                        default:
                            break;
                    }
                    break;
            }
            return false;
        }

        /*---------------------------------------------------------------------------------------------------*/
        public void ShowLeadAnimation()
        {
            // Played when a piece is picked up during play.
            m_hiroAnimation.LeadAnimation();
        }
        /*---------------------------------------------------------------------------------------------------*/
        public void OnPieceDrop(DraggablePiece piece)
        {
            //check if the dragged object is close enough to the target, if it is, drop it into position
            Vector3 draggingPosition = new Vector3(piece.guiPiece.transform.position.x, piece.guiPiece.transform.position.y);
            Vector3 targetPosition = new Vector3(piece.target.transform.position.x, piece.target.transform.position.y);

            // Both points have z set to zero, so only the on-screen XY distance counts.
            float distance = Vector3.Distance(draggingPosition, targetPosition);
            // A drop counts as a hit within radiusTarget, including exactly at that distance.
            if (distance <= MiniGameData.radiusTarget)
            {
                // With expected orders 0, 1, 2, dropping the order-1 piece first while m_order is
                // 0 clears the flag; the game then ends in ST_OUT_ORDER even if every later drop
                // matches.
                if (m_correctOrder && piece.order != m_order)
                    m_correctOrder = false;

                // Variant 1 plays the base sound name; variants 2 and up append their number.
                int variant = SCommon.GetRandom(1, 5);
                string variantSuffix = variant == 1 ? "" : variant.ToString();
                AudioManager.instance.PlaySound("snd_bighero6_minigame_armor" + variantSuffix, AudioManager.DEFAULT_FADE_TIME);

                // The pending hint is cancelled on every accepted drop and rescheduled only while
                // the order is still correct, so hints stop after the first mistake.
                m_events.CancelEvent(EV_SHOW_HINT, false);

                m_hud.SetSlotsVisible(false, true);
                if (m_correctOrder)
                    m_events.ScheduleEvent(EV_SHOW_HINT, MiniGameData.hintTime);

                //update doll
                if (piece.idPiece < m_heroPartTypes.Length)
                    m_heroPartTypes[piece.idPiece] = 1;
                // The steps run in a fixed order: swap the center body, read its bones, rebuild
                // the doll at those bones, then move the targets onto the new bones.
                bool update = OnStateChange(piece);
                if (update)
                    UpdateBodyPoints();
                
                AssembleDoll();

                if (update)
                    UpdateTargets();

                // Destroys this piece's target and GUI object, so later loops skip it through the
                // null checks.
                piece.OnTargetDrop(true);
                // m_order counts accepted drops, so it is the order step expected next.
                m_order++;

                m_piecesToDrop--;
                if (m_piecesToDrop == 0)
                    m_state = m_correctOrder ? State.ST_WIN : State.ST_OUT_ORDER;
                else if (SCommon.GetRandom(0, 100) < 10 && !AudioManager.instance.IsPlayingSound("vo_bh6_bayamax_huggable_design") && !AudioManager.instance.IsPlayingSound("vo_bh6_gogo_why_pants"))
                    AudioManager.instance.PlaySoundRandomly("vo_bh6_bayamax_huggable_design", "vo_bh6_gogo_why_pants");
            }
            else
            {
                // A miss changes no counters and leaves any pending hint in place.
                piece.OnTargetDrop(false);
            }
        }
        /*---------------------------------------------------------------------------------------------------*/
        public override void Update(float dt)
        {
            if (m_state == State.ST_PLAYING)
            {
                // dt is subtracted from a millisecond countdown, so it must be in milliseconds.
                m_timer -= dt;
                if (m_timer < 0.0f)
                {
                    m_timer = 0.0f;
                    m_state = State.ST_TIMEOUT;
                    // Refreshing without skipping makes the display end on "00" and "00".
                    UpdateTime(false);
                }
                else
                {
                    UpdateTime();
                }
            }
            else if (m_state == State.ST_LOADING)
            {
                //load timer
                m_timerToStart += dt;
                if (m_timerToStart >= TIME_FOR_GAME_START)
                {
                    m_state = State.ST_PLAYING;
                    m_hud.StartGame();
                    ShowDoll(true);
                    if (m_baymaxAppear != null)
                        m_baymaxAppear.SetActive(false);

                    // The first hint is scheduled here; after that, OnPieceDrop reschedules hints.
                    m_events.ScheduleEvent(EV_SHOW_HINT, MiniGameData.hintTime);
                }
            }

            // These run in every state, so the HUD, the Hiro animation and scheduled events
            // continue after the game ends.
            m_hud.Update(dt);
            if (m_hiroAnimation != null)
            {
                m_hiroAnimation.Update(dt);
            }
            m_events.Update(dt);
        }
        /*---------------------------------------------------------------------------------------------------*/
        public void OnGUI()
        {
            // Each end handler sets m_ended, so it runs on one OnGUI call only.
            if (m_ended)
                return;
            switch (m_state)
            {
                case State.ST_TIMEOUT:
                    DoTimeOut();
                    break;
                case State.ST_OUT_ORDER:
                    DoOutOrder();
                    break;
                case State.ST_WIN:
                    DoWin();
                    break;
            }
        }
        /*---------------------------------------------------------------------------------------------------*/
        public void DoTimeOut()
        {
            // Every end handler first cancels any pending hint so it cannot fire during the end
            // sequence.
            m_events.CancelEvent(EV_SHOW_HINT, false);
            m_state = State.ST_TIMEOUT;
            GUI.Label(new Rect(20, 20, 300, 100), "GAME OVER: timeout");
            int i, size = m_pieces.Count;
            for (i = 0; i < size; i++)
            {
                // Placed pieces already have a null guiPiece.
                if (m_pieces[i].guiPiece != null)
                    m_pieces[i].guiPiece.SetActive(false);
                    
            }
            m_hud.DisplaySkipButton(false);
            // The timeout message is shown by EV_TIMEOUT after TIME_FOR_TIMEOUT.
            m_events.ScheduleEvent(EV_TIMEOUT, TIME_FOR_TIMEOUT);
            m_ended = true;
            // Only DoWin sets this flag to true; both losing paths set it to false.
            Game.PlayerEndless.initFlagFrenzyMode = false;
        }
        /*---------------------------------------------------------------------------------------------------*/
        public void DoOutOrder()
        {
            m_events.CancelEvent(EV_SHOW_HINT, false);
            m_state = State.ST_OUT_ORDER;
            AudioManager.instance.PlaySound("snd_bighero6_minigame_armorpop", AudioManager.DEFAULT_FADE_TIME);
            GUI.Label(new Rect(20, 20, 300, 100), "GAME OVER: not in order");
            m_baymaxLose.SetActive(true);
            m_hud.DisplaySkipButton(false);
            // The lose message waits for the lose animation, and OnEndLastMessage then uses the
            // ST_OUT_ORDER delay.
            m_events.ScheduleEvent(EV_TIME_TO_LOSE, TIME_FOR_LOSE_ANIMATION);
            m_ended = true;
            ShowDoll(false);
            m_hiroAnimation.LoseAnimation();
            Game.PlayerEndless.initFlagFrenzyMode = false;
        }
        /*---------------------------------------------------------------------------------------------------*/
        public void DoWin()
        {
            m_events.CancelEvent(EV_SHOW_HINT, false);
            m_state = State.ST_WIN;
            AudioManager.instance.PlaySoundRandomly("vo_bighero6_minigame_correct", "vo_bighero6_minigame_correct2");
            AudioManager.instance.PlaySound("snd_bighero6_passby", AudioManager.DEFAULT_FADE_TIME);
            GUI.Label(new Rect(20, 20, 300, 100), "YOU WIN");
            m_baymaxWin.SetActive(true);
            m_hud.DisplaySkipButton(false);
            m_events.ScheduleEvent(EV_TIME_TO_WIN, TIME_FOR_WIN_ANIMATION);
            // The HUD slots are shown for the win and hidden again when the win popup opens.
            m_hud.SetSlotsVisible(true, false);
            m_ended = true;
            ShowDoll(false);
            m_hiroAnimation.WinAnimation();
            Game.PlayerEndless.initFlagFrenzyMode = true;
        }
        /*---------------------------------------------------------------------------------------------------*/
        private void AssembleDoll()
        {
            int i;
            // Each part is destroyed and respawned at the current bone, which keeps the doll
            // attached to a replaced center body and applies hero types set since the last call.
            for (i = 0; i < SINGLE_PIECES; i++)
            {
                if (m_heroParts[i] != null)
                    UnityEngine.Object.Destroy(m_heroParts[i]);

                if (m_heroPartTypes[i] == 0)//spawn the normal piece
                    m_heroParts[i] = SApplication.Instantiate(PATH + NormalPieces[i], m_bodyPoints[i].position);
                else//the hero piece
                    m_heroParts[i] = SApplication.Instantiate(PATH + HeroPieces[i], m_bodyPoints[i].position);
            }
        }
        /*---------------------------------------------------------------------------------------------------*/
        private void DestroyDoll()
        {
            UnityEngine.Object.Destroy(m_centerBody);
        }
        /*---------------------------------------------------------------------------------------------------*/
        public void ShowDoll(bool show)
        {
            int i;
            for (i = 0; i < SINGLE_PIECES; i++)
            {
                if (m_heroParts[i] != null)
                    m_heroParts[i].SetActive(show);
            }

            if (m_centerBody != null)
                m_centerBody.SetActive(show);

            // Pieces already placed are null and are skipped.
            for (i = 0; i < m_pieces.Count; i++)
            {
                if (m_pieces[i].guiPiece != null)
                    m_pieces[i].guiPiece.SetActive(show);
            }
        }

        /*---------------------------------------------------------------------------------------------------*/
        private void UpdateBodyPoints()
        {
            // A fresh array is built each time, because the bones belong to the current center
            // body and the old body is destroyed on every swap.
            m_bodyPoints = new Transform[PIECES];
            m_bodyPoints[0] = SApplication.FindBone(m_centerBody, Bones[0]);
            m_bodyPoints[1] = SApplication.FindBone(m_centerBody, Bones[1]);
            m_bodyPoints[2] = SApplication.FindBone(m_centerBody, Bones[2]);
            m_bodyPoints[3] = SApplication.FindBone(m_centerBody, Bones[3]);
            m_bodyPoints[4] = SApplication.FindBone(m_centerBody, Bones[4]);
            m_bodyPoints[5] = SApplication.FindBone(m_centerBody, Bones[5]);
            m_bodyPoints[6] = SApplication.FindBone(m_centerBody, Bones[6]);
            m_bodyPoints[7] = SApplication.FindBone(m_centerBody, Bones[7]);
        }
        /*---------------------------------------------------------------------------------------------------*/
        public void Free()
        {
            int i;
            for (i = 0; i < SINGLE_PIECES; i++)
                SApplication.DestroyAndNull(ref m_heroParts[i]);

            SApplication.DestroyAndNull(ref m_centerBody);

            for (i = 0; i < m_pieces.Count; i++)
            {
                SApplication.DestroyAndNull(ref m_pieces[i].guiPiece);
            }

            SApplication.DestroyAndNull(ref m_baymaxLose);
            SApplication.DestroyAndNull(ref m_baymaxWin);
            SApplication.DestroyAndNull(ref m_baymaxAppear);
            if (m_hiroAnimation != null)
            {
                m_hiroAnimation.Free();
                m_hiroAnimation = null;
            }

            if (m_effectMessage != null)
            {
                // The ClipEffect is flagged for deletion instead of being destroyed here.
                m_effectMessage.isAwaitingDelete = true;
                m_effectMessage = null;
            }

            if (m_events != null)
            {
                // Pending events are cancelled before the generator is freed, so none fires into a
                // torn-down game.
                m_events.CancelAllEvents();
                m_events.Free();
                m_events = null;
            }

            // The HUD clip is detached from the canvas before the HUD is freed.
            m_canvasHud.removeChild(m_hud.clip);
            m_hud.Free();
            m_hud = null;

            m_canvasHud = null;
        }
        /*---------------------------------------------------------------------------------------------------*/
    }
}
