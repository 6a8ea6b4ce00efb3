using UnityEngine;

namespace Minigame
{
	// Behaviour that allows an object to be dragged
	[RequireComponent (typeof (BoxCollider))]
	
	public class DragBehaviour : MonoBehaviour
	{
		// Transform of the object being dragged
		public DraggablePiece piece;
		/// <summary>
		/// Added to z on every drag frame to lift the piece in depth while it is held.
		/// </summary>
		private float DRAG_OFFSET = 50.0f;//test values

		private Vector3	m_initScreen;
		private Vector3 m_initPosition;
		private bool	m_enabled;

		//----------------------------------------------------------------
		public void Start()
		{
			// Until Start runs, m_enabled is false and mouse events are ignored.
			m_enabled = true;
		}
		//----------------------------------------------------------------
		public void OnMouseDown()
		{
			if(!m_enabled)
				return;
			
			// Initial information
			m_initPosition = this.transform.position;
			// The drag moves the object by the mouse delta from this point, so it does not jump to
			// the cursor.
			m_initScreen = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,0.0f));
			
			if(piece != null)
			{
				piece.OnPieceSelected();
			}
			
		}
	
		//----------------------------------------------------------------
		public void OnMouseDrag()
		{
			if(!m_enabled)
				return;
				
			// Obtenemos la posición del ratón en el espacio del mundo
			Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,Input.mousePosition.y,0.0f));
			
			// Obtenemos el offset de arrastre
			Vector3 dragOffset = (mouseWorldPos-m_initScreen);
			dragOffset.z += DRAG_OFFSET;
			
			// Movemos el objeto
			this.transform.position = m_initPosition+dragOffset;
		}
		
		//----------------------------------------------------------------
		public void OnMouseUp()
		{
			if(!m_enabled)
				return;
				
			if(piece != null)
			{
				piece.OnPieceDrop();
			}
		}
		
		//----------------------------------------------------------------
		public void OnTargetDrop()
		{
			// Permanent: no later handler re-enables dragging.
			m_enabled = false;
		}
	}
}
