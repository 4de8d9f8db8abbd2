using UnityEngine;

/// <summary>
/// One tile: its animal Type and its cell on the board.
/// </summary>
public class PikachuControl : MonoBehaviour
{
    public int Type;
    public Point2D Point;

    /// <summary>
    /// Keeps the tile centred on its cell, which changes when gravity or a reshuffle moves it.
    /// </summary>
    void Update()
    {
        transform.localPosition = new Vector3(Board.START_X + Point.X * Define.CELL_WIDTH + Define.CELL_WIDTH / 2, Board.START_Y - Point.Y * Define.CELL_HEIGHT + Define.CELL_HEIGHT / 2);
    }

    public void ButtonPikachu_OnClick()
    {
        Board.Instance.SetPosSelected(this, Point);
    }

    /// <summary>
    /// Sent by the animator at the end of "PikachuBomb".
    /// </summary>
    public void TriggerBombDone()
    {
        Board.Instance.TriggerBombDone(this);
    }
}
