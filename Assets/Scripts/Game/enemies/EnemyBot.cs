/*
 * A flying enemy that enters by moving in a straight line to an aligned position and then fires on
 * a random timer, aiming ahead of the player. SetInitAlignedMovement starts a LinearMove. Its
 * callback OnInitAlignedMoveCompleted sets the far range and schedules EV_NEXT_SHOOT. OnEvent then
 * starts a shoot animation and schedules EV_ATTACK, which calls ShootToPlayer. The collision range
 * state picks front or back variants of the stand and shoot states. Turbine effects are attached
 * to two leg bones in the constructor and destroyed in OnDestroy and Free.
 */
using UnityEngine;
using Obnotia.Core;
using Game.armory;
using Game.utils;
using Obnotia.Utils;

namespace Game.enemies
{
    public class EnemyBot : Enemy
    {
        private const string FX_BOT_DISAPPEAR= "effects/enemy_disappear";

        /// <summary>
        /// Bone paths are looked up under the clip's transform. If a path is not found, no turbine
        /// effect is attached on that side.
        /// </summary>
        private const string BONE_TURBINE_LEFT  = "enemy_base/enemy_bip_spine_02/Point_leg_l/IK Chain003";
        private const string BONE_TURBINE_RIGHT = "enemy_base/enemy_bip_spine_02/Point_leg_r/IK Chain004";

        /// <summary>
        /// Fires the actual shot after a delay, once the shooting animation has started.
        /// </summary>
        protected const int EV_ATTACK= 50;

        protected const int ST_APPEAR_TO_STAND  = 50;
        protected const int ST_STAND_BACK       = 51;
        protected const int ST_ATTACK_BACK      = 52;

        protected GameObject m_efxTurbineLeft;
        protected GameObject m_efxTurbineRight;

        protected Transform m_boneTurbineLeft;
        protected Transform m_boneTurbineRight;

        //--------------------------------
        public EnemyBot( GameDemo game, PlayerEndless player, float x, float y, float z,
                          DataHazard data) : base( game, player, x, y, z, data)
        {
            m_typeActor= GameDemo.TYPE_OBJ_ENEMY;

            m_boneTurbineLeft= m_clip.transform.Find( BONE_TURBINE_LEFT);
            if( m_boneTurbineLeft!= null)
                m_game.AttachFx( ref m_efxTurbineLeft, "effects/enemy_turbine", m_boneTurbineLeft, true);
            
            m_boneTurbineRight= m_clip.transform.Find( BONE_TURBINE_RIGHT);
            if( m_boneTurbineRight!= null)
                m_game.AttachFx( ref m_efxTurbineRight, "effects/enemy_turbine", m_boneTurbineRight,true);

            // The bot starts turned 180 degrees about the Y axis.
            m_transform.rotation = Quaternion.Euler( new Vector3( 0, 180, 0));
        }

        //--------------------------------
        protected override void InitCharacterStates()
        {
            base.InitCharacterStates();

            // ST_EVENT_0 serves as the front-facing shoot state. OnEndAnimation sends it back to
            // normal or stand-back.
            AddState( GameActor.ST_EVENT_0, m_data.animBase+"_shoot", 0, true);
            AddState( GameActor.ST_INIT, m_data.animBase+"_appear", 0, false);
            AddState( ST_APPEAR_TO_STAND,                   m_data.animBase+"_appeartostand", GameActor.ST_NORMAL, true);
            AddState( ST_STAND_BACK,                        m_data.animBase+"_standback", 0, false );
            AddState( ST_ATTACK_BACK,                       m_data.animBase+"_shootback", 0, true);
        }

        //--------------------------------
        public virtual void SetInitAlignedMovement( Vector3 position)
        {
            // Cancelling first keeps the bot from shooting during its entrance. If the target
            // equals the current position, the method returns with nothing rescheduled.
            m_events.CancelEvent( EV_NEXT_SHOOT, false);

            if( position== m_position)
                return;

            if( m_motion!= null) m_motion.Free();
            // The range stays at aligning for the whole flight. OnInitAlignedMoveCompleted
            // switches it to far.
            m_stateRangeCollision= ST_COLLISION_ALIGNING;

            GotoState( GameActor.ST_INIT);
            // When the target is to the right, the bot is flipped. OnEndAnimation clears the flip
            // once appear-to-stand finishes.
            if( position.x > m_position.x)
                SetFlipX( true);

            // Moving at three times the player's forward speed lets the bot reach its slot while
            // the player keeps advancing.
            LinearMove movLin= new LinearMove( m_position, 3f* m_player.forwardSpeed, false, false, false);
            movLin.endCallback= OnInitAlignedMoveCompleted;
            movLin.GotoPosition( position, 0);
            m_motion= movLin;

            AudioManager.instance.PlaySound("snd_bighero6_enemy_appear01", AudioManager.DEFAULT_FADE_TIME);
        }


        //--------------------------------
        public override void SetHorizontalMovement( float limitLeft, float limitRight)
        {
            m_movementLimitLeft = limitLeft;
            m_movementLimitRight = limitRight;
        }

        //--------------------------------
        public override void RemoveDisappearing()
        {	
            isAwaitingDeletion = true;
            m_game.PlayFx( FX_BOT_DISAPPEAR, m_transform.position, m_transform.rotation);
        }

        /// <summary>
        /// Finds the time t at which a bullet of speed s meets the player moving along z at speed
        /// v. It solves (s²−v²)t² + 2v(z−Pz)t − dist² = 0, using the bot's z. For example, s=20,
        /// v=10, dist=30 and z−Pz=30 give a=300, b=600, c=900 and d=1440000. The roots are 1 and
        /// −3, so t=1 and the aim point moves 10 forward in z.
        /// </summary>
        protected void ShootToPlayer()
        {
            Bullet bull= null;
            Vector3 predictionPos= m_player.position;

            float t;
            float dist= Vector3.Distance( m_player.position, m_weapon.position);
            // With equal speeds the quadratic term vanishes, leaving the linear solution c/b.
            if( m_weapon.bulletSpeed==m_player.forwardSpeed)
                t= (dist* dist) / (2f* m_player.forwardSpeed* (z-m_player.position.z));
            else
            {
                float a= (m_weapon.bulletSpeed* m_weapon.bulletSpeed) - (m_player.forwardSpeed* m_player.forwardSpeed);
                float b= 2* m_player.forwardSpeed* (z-m_player.position.z);
                float c= dist* dist;
                float d= (b* b) + 4* a* c;
                if( d>=0)
                {
                    float t0= (-b + Mathf.Sqrt(d)) / (2*a);
                    float t1= (-b - Mathf.Sqrt(d)) / (2*a);
                    t= (t0<t1) ? t0 : t1;
                    // If the smaller root is negative, t0+t1−t yields the other root.
                    t= (t<0) ? t0+t1-t : t;
                }
                else
                    t= 0;
            }
            predictionPos.z+= m_player.forwardSpeed * t;

            // The bullet is aimed from the weapon toward the predicted point and can only hit
            // objects of the player type.
            bull= m_weapon.ShootDirection( predictionPos- m_weapon.position, 0f);
            bull.SetTargetsId(GameDemo.TYPE_OBJ_PLAYER);
        }


        //--------------------------------
        protected virtual void OnInitAlignedMoveCompleted( Movement motion)
        {
            m_motion.SetAwaitingToDelete( true);
            // The stored limits are applied again only when they form a non-empty range.
            if( m_movementLimitRight > m_movementLimitLeft)
                SetHorizontalMovement( m_movementLimitLeft, m_movementLimitRight);                
            m_stateRangeCollision= ST_COLLISION_FAR;
            GotoState( ST_APPEAR_TO_STAND);
            // The first shot is scheduled only after arrival, on the random interval drawn from
            // the data's shoot frequency.
            m_events.ScheduleEvent( EV_NEXT_SHOOT, SCommon.GetRandom( m_data.shootFreqMin, m_data.shootFreqMax+1));
        }

        //--------------------------------
        protected override void OnEndAnimation()
        {
            if( m_state== ST_APPEAR_TO_STAND)
            {
                SetFlipX( false);
                return;
            }
			if( m_state == GameActor.ST_EVENT_0 || m_state == ST_ATTACK_BACK)
			{
                // After a shot, the bot goes to the back-facing stand in the middle range,
                // otherwise to normal.
                GotoState( (m_stateRangeCollision== ST_COLLISION_MIDDLE) ? ST_STAND_BACK : GameActor.ST_NORMAL);
				return;
			}
			base.OnEndAnimation();
        }

		//--------------------------------
		public override void OnEvent( int idEvent, params object[] eventParams)
		{
            switch( idEvent)
            {
                case EV_NEXT_SHOOT:
                    // Shooting starts only from the two idle states. In any other state the shot
                    // is retried after a new random interval.
                    if( m_state== GameActor.ST_NORMAL || m_state== ST_STAND_BACK)
                    {
                        GotoState( (m_state== GameActor.ST_NORMAL) ? GameActor.ST_EVENT_0 : ST_ATTACK_BACK);
                        m_events.ScheduleEvent( EV_ATTACK, 266.7f);
                    }
                    else
                        m_events.ScheduleEvent( EV_NEXT_SHOOT, SCommon.GetRandom( m_data.shootFreqMin, m_data.shootFreqMax+1));
                    break;
                case EV_ATTACK:
                    ShootToPlayer();
                    AudioManager.instance.PlaySound("snd_bighero6_enemy_shoot", AudioManager.DEFAULT_FADE_TIME);
                    // The shot cycle continues only in the middle or far range. In any other range
                    // no further EV_NEXT_SHOOT is scheduled from here.
                    if( m_stateRangeCollision== ST_COLLISION_MIDDLE || m_stateRangeCollision== ST_COLLISION_FAR)
                        m_events.ScheduleEvent( EV_NEXT_SHOOT, SCommon.GetRandom( m_data.shootFreqMin, m_data.shootFreqMax+1));                        
                    break;
                // After the base handling, a return to the far range restores the front-facing
                // idle state and restarts the shot timer.
                case EV_FOLLOW_PLAYER:
                    base.OnEvent( idEvent, eventParams);
                    if( m_stateRangeCollision== ST_COLLISION_FAR)
                    {
                        if( m_state== ST_STAND_BACK) GotoState( GameActor.ST_NORMAL);
                        m_events.ScheduleEvent( EV_NEXT_SHOOT, SCommon.GetRandom( m_data.shootFreqMin, m_data.shootFreqMax+1));                        
                    }                        
                    break;
                default:
                    base.OnEvent( idEvent, eventParams);
                    break;
            }
		}

        //--------------------------------
        public override void OnDestroy()
        {
            m_game.level.totalEnemies++;
            // The combo count is set to the running total after that total is incremented.
            m_game.level.comboEnemies = m_game.level.totalEnemies;
            m_game.level.cumulativeEnemies++;
            SApplication.DestroyAndNull( ref m_efxTurbineLeft);
            SApplication.DestroyAndNull( ref m_efxTurbineRight);

            // The defeat animation belongs to a separate clip, so the clip is swapped and the
            // destroyed state is registered before entering it.
            SetActorClip( m_skinPath+"_defeat");            
            AddState( GameActor.ST_DESTROYED, m_data.animBase+"_defeat", 0, true);
            GotoState( GameActor.ST_DESTROYED);
        }

        //--------------------------------
        public override void OnEndCompetition()
        {
            base.OnEndCompetition();

            // Dropping the pending delayed shot keeps a bullet from firing after the competition
            // ends.
            m_events.CancelEvent( EV_ATTACK, false);
        }

        //--------------------------------
        public override void Update(float dt)
        {            
            // Only a bot that starts this frame in the far range checks for a drop into the middle
            // range. It then turns from normal to the back-facing stand.
            if( m_stateRangeCollision== ST_COLLISION_FAR)
            {
                base.Update( dt);
                if( m_stateRangeCollision== ST_COLLISION_MIDDLE && m_state== GameActor.ST_NORMAL)
                    GotoState( ST_STAND_BACK);
            }
            else
                base.Update( dt);
        }

        //--------------------------------                          
        public override void Free()
        {
            // The turbine effects are released before the base teardown.
            SApplication.DestroyAndNull( ref m_efxTurbineLeft);
            SApplication.DestroyAndNull( ref m_efxTurbineRight);
            base.Free();
        }
    }
}
