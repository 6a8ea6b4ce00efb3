/*
 * Base class for player companions created from DataFriend records. The constructor places the
 * actor at the player's position plus the data offset, registers state animations through the
 * virtual SetStateAnimations, and enters ST_INIT. The end of the appear animation starts the
 * lifetime timer; EV_LIFE_TIME leads to ST_DESTROYED, and the end of that animation notifies the
 * player and flags the actor for deletion. Timers live in an SEventGenerator that Update advances
 * each frame and that calls back into OnEvent. Subclasses override OnEvent and OnEndAnimation and
 * pass unknown ids down to this class.
 */
using System;
using Obnotia.Core;
using Obnotia.Utils;
using UnityEngine;


namespace Game
{
	public class FriendPlayer:GameActor , SIEventObserver
	{
		protected const int ST_TRANSITION_END = 50;
		protected const int ST_END = 51;
		
		/// <summary>
		/// Subclasses number their own events from 10, so these ids never clash when unknown events
		/// are forwarded here.
		/// </summary>
		protected const int EV_LIFE_TIME = 1;
		protected const int EV_LIFE_WARNING = 2;
		protected const int EV_HACK_DISAPPEAR = 3;
		protected const int EV_HACK_APPEAR = 4;
		
		protected const string ANIM_APPEAR = "_appear";
		protected const string ANIM_STAND = "_stand";
		protected const string ANIM_ATTACK = "_attack";
		protected const string ANIM_DISAPPEAR = "_disappear";
		
		protected float m_timeAction;
		protected DataFriend m_data = null;
		protected PlayerEndless m_player = null;
		protected armory.Weapon m_weapon = null;
		protected Transform m_parentBone = null;
		protected SEventGenerator m_events = null;
		
		public FriendPlayer(GameDemo game,PlayerEndless player,DataFriend data)
			:base(game,0.0f,0.0f,0.0f,data.skinPath)
		{
			m_data = data;
			m_player = player;
			m_typeActor = GameDemo.TYPE_OBJ_FRIEND;
			m_timeAction = m_data.timeAction;
			
			// The generator calls OnEvent on this object. It must exist before any event is
			// scheduled, and it only advances when Update runs.
			m_events = new SEventGenerator(this);
			SetPosition(m_player.x + m_data.offset.x, m_player.y + m_data.offset.y, m_player.z + m_data.offset.z);
			
			m_weapon = null;
			m_boundsBodyDepth.Set(0.0f,0.0f,m_data.width,data.depth);
			// This virtual call runs a subclass override before that subclass's constructor body.
			SetStateAnimations();
			GotoState(GameActor.ST_INIT);
			
			// Multiplies the skin's existing scale instead of replacing it.
			m_transform.localScale = m_transform.localScale * m_data.scale;
			AudioManager.instance.PlaySound("snd_bighero6_friend_appear",AudioManager.DEFAULT_FADE_TIME);
			
			// Each summon counts toward the current puzzle piece. Once the count reaches the
			// piece's requirement, the piece's bit is set, the next piece becomes current and the
			// counter resets. For example, with requirement 3 and a stored count of 2 for piece 0,
			// value becomes 3, bit 1 is set and the current piece becomes 1. After the last piece
			// nothing changes.
			int currentPiece = Stats.instance.GetRegister(Stats.REG_CURRENT_PIECE);
			if( currentPiece < GameDemo.settings.dataPuzzle.Count )
			{
				int requirement = GameDemo.settings.dataPuzzle[currentPiece].requirement;
				int value = Stats.instance.GetRegister(Stats.REG_CURRENT_PIECE_COUNTER);
				value ++;
				if( value >= requirement )
				{
					int gotten = Stats.instance.GetRegister(Stats.REG_PIECES_TO_SHOW);
					// One bit per piece index: piece 2 sets the value 4.
					gotten |= (1 << currentPiece);
					
					Stats.instance.SetRegister(Stats.REG_CURRENT_PIECE, 1+ currentPiece);
					Stats.instance.SetRegister(Stats.REG_CURRENT_PIECE_COUNTER, 0);
					Stats.instance.SetRegister(Stats.REG_PIECES_TO_SHOW, gotten);
					
				}else
					Stats.instance.SetRegister(Stats.REG_CURRENT_PIECE_COUNTER, value);
			}
		}
		
		public int GetId()
		{
			// Returns the friend type from the data, not a per-instance id.
			return m_data.type;
		}
		
		public virtual void SetStateAnimations()
		{
			AddState(GameActor.ST_INIT,m_data.animBase + ANIM_APPEAR, 0, true);
			AddState(GameActor.ST_NORMAL,m_data.animBase + ANIM_STAND, 0, false);
			AddState(GameActor.ST_DESTROYED,m_data.animBase + ANIM_DISAPPEAR, 0, true);
			AddState(GameActor.ST_EVENT_0,m_data.animBase + ANIM_ATTACK, GameActor.ALWAYS, false);
		}
		
		public void AttachToBone(Transform bone)
		{
			m_parentBone = bone;
			m_transform.position = m_parentBone.position;
			// Tilts the friend by (-15, 0, 90) degrees on top of the bone's rotation, then parents
			// it to the bone. From then on Update takes the position from the bone.
			m_transform.rotation = Quaternion.Euler(new Vector3(-15,0,90) + m_parentBone.transform.rotation.eulerAngles);
			m_transform.parent = m_parentBone;
		}
		
		public virtual void ForceToDisappear()
		{
			// Pending timers are cleared first so none of them fires during the disappear
			// animation.
			m_events.CancelAllEvents();
			GotoState(GameActor.ST_DESTROYED);		
			m_player.OnFriendActionEnd(this);	
		}
		
		public virtual bool OnAttack()
		{
			return false;	
		}
		
		protected override void OnEndAnimation()
		{
			switch(m_state)
			{
			case GameActor.ST_INIT:
				// Lifetime starts only after the appear animation ends, with a warning 2000 ms
				// before expiry. A timeAction of 10000 gives the warning at 8000 ms and expiry at
				// 10000 ms.
				m_events.ScheduleEvent(EV_LIFE_TIME,m_timeAction);
				m_events.ScheduleEvent(EV_LIFE_WARNING,m_timeAction - 2000.0f);
				GotoState(GameActor.ST_NORMAL);
			break;
			
			case GameActor.ST_DESTROYED:
				// The only deletion path here: the player is told, the HUD powerup is switched
				// off, and the actor is flagged for deletion.
				m_player.OnFriendDeactivate(this);
				isAwaitingDeletion = true;
				Gui.GuiHud.instance.SetActivePowerup(m_data.type,false);
				break;
			}
		}
		
		public virtual void OnEvent(int idEvent,params object[] eventParams)
		{
			switch(idEvent)
			{
			case EV_LIFE_TIME:
				GotoState(GameActor.ST_DESTROYED);				
				break;
				
			case EV_LIFE_WARNING:
				m_player.OnFriendActionWarning(this);
				break;
			}
		}
		
		public virtual void OnEventProgress(int idEvent,float time,float totalTime)
		{
			
		}
		
		protected void UpdateAction(float dt)
		{
			switch(m_data.type)
			{
			case DataFriend.TYPE_WASABI:
				break;
			}
		}
		
		public override void Update(float dt)
		{
			// Without a bone the friend follows the player at a fixed offset every frame. With a
			// bone it takes the bone's position, with y passed through GetLinealY.
			if( m_parentBone == null)
				SetPosition(m_player.x + m_data.offset.x, m_player.y + m_data.offset.y, m_player.z + m_data.offset.z);
			else
			{
				m_position = m_parentBone.position;
				m_position.y = GetLinealY(m_position.y);
				m_virtualPosition = m_transform.position;
			}
			
			UpdateAction(dt);
			
			if( m_weapon != null)
				m_weapon.Update(dt);
			// Events are advanced after the weapon and before the base update, so callbacks fired
			// here see this frame's position.
			m_events.Update(dt);
			
			base.Update(dt);
		}
		
		public override void Free()
		{
			m_data = null;
			m_player = null;
			if( m_weapon != null)
			{
				m_weapon.Free();
				m_weapon = null;
			}
			
			// Events are cancelled and freed after the weapon. Nothing may call this object after
			// Free, because m_events becomes null.
			m_events.CancelAllEvents();
			m_events.Free();
			m_events = null;
			
			base.Free();
		}
	}
}
