/*
 * Pairs one draggable GUI object with the target it has to land on, and carries the piece's id and
 * its required placement step. When a drop happens, the piece passes itself to
 * MiniGameDemo.OnPieceDrop. That method measures the distance and calls OnTargetDrop back with the
 * result. A hit destroys both objects, and a miss snaps the piece back to where it started.
 */
using UnityEngine;
using Obnotia.Core;
using pumpkin.events;
using pumpkin.display;
using Minigame;

namespace Minigame
{
    public class DraggablePiece
    {
        /// <summary>
        /// Index of this piece in MiniGameData.pieces and in the game's piece tables; values 5 to 7
        /// are body sections.
        /// </summary>
        public int idPiece;
        /// <summary>
        /// Step at which this piece must be placed; the game compares it with its count of accepted
        /// drops.
        /// </summary>
        public int order;
        public GameObject guiPiece;
        public GameObject target;

        private Vector3 m_initPosition;
        private Vector3 m_initScale;

        private MiniGameDemo m_game;
        private DragBehaviour m_script;

        private GameObject m_draggable;

        public DraggablePiece(MiniGameDemo game, int idPiece, int order, GameObject guiPiece, GameObject target)
        {
            this.idPiece = idPiece;
            this.order = order;
            this.guiPiece = guiPiece;
            this.target = target;
            m_draggable = null;

            m_initPosition = guiPiece.transform.position;

            m_game = game;
            m_script = guiPiece.GetComponent<DragBehaviour>();
            // Gives the DragBehaviour on guiPiece a reference back to this piece.
            m_script.piece = this;
        }

        public void OnPieceSelected()
        {
            if (m_game.IsGameActive())
            {
                // The scale is saved here and restored on a miss; selections made outside
                // ST_PLAYING change nothing.
                m_initScale = guiPiece.transform.localScale;
                guiPiece.transform.localScale = new Vector3(1f, 1f, 1f);
                m_game.ShowLeadAnimation();
            }
        }
        public void OnPieceDrop()
        {
            m_game.OnPieceDrop(this);
        }
        public void OnTargetDrop(bool onTarget)
        {
            if (onTarget)
            {
                if (target != null)
                {
                    UnityEngine.Object.Destroy(target);
                    target = null;
                }
                
                m_script.OnTargetDrop();
                UnityEngine.Object.Destroy(guiPiece);
                guiPiece = null;
            }
            else
            {
                // A miss returns the piece to its start slot and original scale.
                guiPiece.transform.localScale = m_initScale;
                guiPiece.transform.position = m_initPosition;
            }

            if (m_draggable != null)
            {
                UnityEngine.Object.Destroy(m_draggable);
                m_draggable = null;
            }
        }
    }
}
