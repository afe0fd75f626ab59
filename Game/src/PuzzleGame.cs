/*
 * Runs a sliding-tile puzzle cut from one picture as a mini game. OnInit lays the grid out centred
 * on screen, maps each tile to a region of the texture, picks the empty cell and scrambles the
 * board with random legal moves. tileIndex, which records the tile sitting in each cell, is the
 * only board state that play changes. Taps are converted to a cell and swapped with the empty cell
 * when they are adjacent. Once every index is back in row order the missing tile fades in, and
 * IsDone turns true after SOLUTION_DURATION has accumulated.
 */
using UnityEngine;

public class PuzzleGame : MiniGame 
{
	private struct TilePos
	{
		public int x;
		public int y;
	}

	private class Tile 
	{
		public Vector2 texCoord;
	}

	private const float SOLUTION_DURATION = 5.0f;

	public Texture2D picture;
	public int columns = 3;
	public int rows = 3;
	/// <summary>
	/// Row-major index of the cell left empty; -1 picks one at random in OnInit.
	/// </summary>
	public int emptyTile = -1;
	public Vector2 spacing = new Vector2 (4, 4);
	public int numShuffles = 100;
	public float size = 0.8f;

	private Tile[] tile;
	/// <summary>
	/// tileIndex[x, y] is the tile shown in column x, row y, with row 0 at the top of the screen.
	/// </summary>
	private int[,] tileIndex;
	private Vector2 tileStart;
	private Vector2 texSize;
	private Vector2 tileSize;
	private TilePos emptyTilePosition;
	private bool isSolved;
	private bool isDone;
	private float showSolution;

	protected override void OnInit()
	{
		Vector2 extra = new Vector2(spacing.x * (columns-1), spacing.y * (rows-1));
		Vector2 total = new Vector2(picture.width + extra.x, picture.height + extra.y);
		float maxSize = size * Screen.width;
		// Width sets the scale: a 600 px picture in 3 columns with 4 px spacing gives total.x 608,
		// and on a 1000 px screen with size 0.8 the scale is 800 / 608, about 1.32.
		float scale = maxSize / total.x;
		total.x *= scale;
		total.y *= scale;

		tileSize = new Vector2(scale * picture.width / columns, scale * picture.height / rows);
		// Half of the leftover space on each side centres the grid.
		tileStart = new Vector2(0.5f * (Screen.width - total.x), 0.5f * (Screen.height - total.y));
		texSize = new Vector2(1.0f / columns, 1.0f / rows);

		// create the tiles
		tile = new Tile[columns * rows];
		tileIndex = new int[columns,rows];
		int it = 0;
		for (int y = 0; y < rows; ++y)
		{
			for (int x = 0; x < columns; ++x)
			{
				Tile t = new Tile();
				// Texture rows count from the bottom, so row y reads texture row rows - y - 1;
				// with 3 rows the top row starts at v = 2/3.
				t.texCoord = new Vector2(texSize.x * x, texSize.y * (rows - y - 1));
				tile[it] = t;
				// Cell (x, y) starts with tile y * columns + x, the order CheckForSolved tests
				// for.
				tileIndex[x, y] = it;
				++it;
			}
		}
		
		if (emptyTile == -1)
		{
			// Integer Random.Range excludes its upper bound, so the result is always a valid cell
			// index.
			emptyTile = Random.Range(0, tileIndex.Length);
		}
		// With 3 columns, emptyTile 5 gives column 2, row 1.
		emptyTilePosition.x = emptyTile % columns;
		emptyTilePosition.y = Mathf.FloorToInt(emptyTile / columns);
		
		Shuffle();
		isSolved = false;
		isDone = false;
		showSolution = 0;
        FingerGestures.OnTap += HandleFingerGesturesOnTap;
	}

    protected override void OnDeinit()
    {
        FingerGestures.OnTap -= HandleFingerGesturesOnTap;
    }

    protected override void OnUpdate()
    {
    }

    protected override bool IsDone()
    {
        return isDone;
    }

    protected override void OnDrawGUI()
    {
        Rect r = new Rect(0, 0, tileSize.x, tileSize.y);
        Rect t = new Rect(0, 0, texSize.x, texSize.y);
        Color c = Color.white;

        for (int y = 0; y < rows; ++y)
        {
            for (int x = 0; x < columns; ++x)
            {
                // is it the empty field?
                if (x == emptyTilePosition.x && y == emptyTilePosition.y)
                {
                    if (!isSolved)
                    {
                        continue;
                    }
                    else
                    {
                        // Once solved, the missing tile is drawn with alpha equal to showSolution,
                        // which grows on each draw of this cell until it reaches SOLUTION_DURATION
                        // and marks the game done.
                        c.a = Mathf.Max(showSolution);
                        showSolution += Time.deltaTime;
                        if (showSolution >= SOLUTION_DURATION)
                        {
                            isDone = true;
                        }
                    }
                }
                else
                {
                    c.a = 1.0f;
                }

                int tileIdx = tileIndex[x, y];
                Tile fragment = tile[tileIdx];

                r.x = tileStart.x + (tileSize.x + spacing.x) * x;
                r.y = tileStart.y + (tileSize.y + spacing.y) * y;
                t.x = fragment.texCoord.x;
                t.y = fragment.texCoord.y;

                GUI.color = c;
                GUI.DrawTextureWithTexCoords(r, picture, t);
			}
		}
	}
	
	private void HandleFingerGesturesOnTap(Vector2 fingerPos)
	{
		if (isSolved)
		{
			return;
		}
		
		// Tap y counts from the bottom of the screen; flipping it matches the GUI coordinates the
		// grid is drawn in.
		fingerPos.y = Screen.height - fingerPos.y;
		// With tileStart.x 100, tile width 263 and spacing 4, a tap at x 400 lands in column
		// floor(300 / 267) = 1; taps left of the grid give -1 and IsValid rejects them.
		int x = Mathf.FloorToInt((fingerPos.x - tileStart.x) / (tileSize.x + spacing.x));
		int y = Mathf.FloorToInt((fingerPos.y - tileStart.y) / (tileSize.y + spacing.y));
		if (IsValid(x, y) && SwapWithEmpty(x, y))
		{
			isSolved = CheckForSolved();
		}
	}
	
	/// <summary>
	/// Random walk of the empty cell: moves off the board are retried without counting, so exactly
	/// numShuffles legal moves are made and reversing them would solve the board.
	/// </summary>
	private void Shuffle()
	{
		int n = numShuffles;
		while(n > 0)
		{
			int dir = Random.Range(0, 4);
			int x, y;
			if (dir == 0)		// left
			{
				x = emptyTilePosition.x - 1;
				y = emptyTilePosition.y;
			}
			else if (dir == 1)	// right
			{
				x = emptyTilePosition.x + 1;
				y = emptyTilePosition.y;
			}
			else if (dir == 2)	// up
			{
				x = emptyTilePosition.x;
				y = emptyTilePosition.y-1;
			}
			else	// down
			{
				x = emptyTilePosition.x;
				y = emptyTilePosition.y+1;
			}

			if (IsValid(x, y))
			{
				Exchange(emptyTilePosition.x, emptyTilePosition.y, x, y);
				emptyTilePosition.x = x;
				emptyTilePosition.y = y;
				--n;
			}
		}
	}
	
	private bool IsValid(int x, int y)
	{
		return x >= 0 && x < columns && y >= 0 && y < rows;
	}

	private bool SwapWithEmpty(int x, int y)
	{
		float dx = Mathf.Abs(emptyTilePosition.x - x);
		float dy = Mathf.Abs(emptyTilePosition.y - y);
		// Only the four orthogonal neighbours of the empty cell may move; tapping the empty cell
		// itself gives dx = dy = 0 and does nothing.
		if ((dx == 0 && dy == 1) || (dx == 1 && dy == 0))
		{
			Debug.Log("Switch : " + x + "," + y);
			Exchange(x, y, emptyTilePosition.x, emptyTilePosition.y);
			emptyTilePosition.x = x;
			emptyTilePosition.y = y;
			return true;
		}
		return false;
	}

	private void Exchange(int sx, int sy, int tx, int ty)
	{
		int tmp = tileIndex[sx, sy];
		tileIndex[sx, sy] = tileIndex[tx, ty];
		tileIndex[tx, ty] = tmp;
	}
	
	private bool CheckForSolved()
	{
		int it = 0;
		for (int y = 0; y < rows; ++y)
		{
			for (int x = 0; x < columns; ++x)
			{
				// The empty cell carries its own tile index, so the board counts as solved only
				// with the empty cell back at its starting position.
				if (tileIndex[x, y] != it)
				{
					return false;
				}
				++it;
			}
		}
		
		return true;
	}
}
