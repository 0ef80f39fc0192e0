using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board's data, shared by the online, offline and tutorial games. Seat 0 is the local player at
/// the bottom; each seat's path is seat 0's turned a quarter clockwise per seat. A path has 57 steps:
/// the 51 track squares from the seat's start, then the home column, 56 being home. The 52 track
/// squares are numbered from seat 0's start, so seat s starts on square 13 x s.
/// </summary>
public class GlobalStorage : MonoBehaviour
{
    public static GlobalStorage instance;

    public const int TRACK_SQUARES = 52;
    public const int PATH_LENGTH = 57;
    const float CELL_SIZE = 0.5f;

    [Header("Sprites")]
    public Sprite[] differentBoardSprites;
    public Sprite[] diceHolderBackGroundSprites;
    public Sprite[] diceHolderBackGroundSpritesForOfflineGamePlayMode;
    public Sprite[] emojiButtonBackGroundSprites;
    public Sprite[] chatButtonBackGroundSprites;
    public Sprite[] diceNormalSprites;
    public Sprite[] diceAnimSprites;
    public Sprite[] playButtonRotationSprites;

    [Header("Board")]
    public Color[] playersColors;
    public Vector3[] globalPositions;
    public Vector3[][] playersPathPositions;
    public Vector3[][] playerInitialPositions;
    public Vector3[][] TogetherAdjustmentPosition;
    public int[][] tokensGlobalPosition;
    public List<int> safePositionList;

    void Awake()
    {
        instance = this;
        MakeBoard();
    }

    void MakeBoard()
    {
        // Red, green, yellow, blue: a colour index is the board's colour plus the seat, wrapping at 4.
        playersColors = new Color[] { new Color(0.9f, 0.2f, 0.2f, 1f), new Color(0.2f, 0.7f, 0.3f, 1f), new Color(0.95f, 0.8f, 0.1f, 1f), new Color(0.2f, 0.4f, 0.9f, 1f) };

        // Seat 0's track squares on the 15 x 15 grid, starting at its start square and going clockwise.
        List<Vector2> track = new List<Vector2>();
        for (int y = 1; y <= 5; y++)
        {
            track.Add(new Vector2(6, y));
        }
        for (int x = 5; x >= 0; x--)
        {
            track.Add(new Vector2(x, 6));
        }
        track.Add(new Vector2(0, 7));
        for (int x = 0; x <= 5; x++)
        {
            track.Add(new Vector2(x, 8));
        }
        for (int y = 9; y <= 14; y++)
        {
            track.Add(new Vector2(6, y));
        }
        track.Add(new Vector2(7, 14));
        for (int y = 14; y >= 9; y--)
        {
            track.Add(new Vector2(8, y));
        }
        for (int x = 9; x <= 14; x++)
        {
            track.Add(new Vector2(x, 8));
        }
        track.Add(new Vector2(14, 7));
        for (int x = 14; x >= 9; x--)
        {
            track.Add(new Vector2(x, 6));
        }
        for (int y = 5; y >= 0; y--)
        {
            track.Add(new Vector2(8, y));
        }
        track.Add(new Vector2(7, 0));
        track.Add(new Vector2(6, 0));

        globalPositions = new Vector3[TRACK_SQUARES];
        for (int i = 0; i < TRACK_SQUARES; i++)
        {
            globalPositions[i] = ToBoard(track[i]);
        }

        playersPathPositions = new Vector3[4][];
        tokensGlobalPosition = new int[4][];
        playerInitialPositions = new Vector3[4][];
        Vector2[] yard = { new Vector2(1.5f, 1.5f), new Vector2(3.5f, 1.5f), new Vector2(1.5f, 3.5f), new Vector2(3.5f, 3.5f) };
        for (int seat = 0; seat < 4; seat++)
        {
            playersPathPositions[seat] = new Vector3[PATH_LENGTH];
            tokensGlobalPosition[seat] = new int[PATH_LENGTH];
            for (int i = 0; i < PATH_LENGTH; i++)
            {
                // Steps 0 to 50 are track squares; 51 to 56 the home column up the middle to home.
                Vector2 square = i <= 50 ? track[i] : new Vector2(7, i - 50);
                playersPathPositions[seat][i] = ToBoard(Turn(square, seat));
                tokensGlobalPosition[seat][i] = i <= 50 ? (13 * seat + i) % TRACK_SQUARES : TRACK_SQUARES + seat * 6 + (i - 51);
            }
            playerInitialPositions[seat] = new Vector3[4];
            for (int token = 0; token < 4; token++)
            {
                playerInitialPositions[seat][token] = ToBoard(Turn(yard[token], seat));
            }
        }

        // Each seat's start square and the star squares eight steps on.
        safePositionList = new List<int> { 0, 8, 13, 21, 26, 34, 39, 47 };

        // Offsets of 2, 3 or 4 tokens sharing a square.
        TogetherAdjustmentPosition = new Vector3[][]
        {
            new Vector3[] { new Vector3(-0.1f, 0f, 0f), new Vector3(0.1f, 0f, 0f) },
            new Vector3[] { new Vector3(-0.1f, -0.05f, 0f), new Vector3(0.1f, -0.05f, 0f), new Vector3(0f, 0.1f, 0f) },
            new Vector3[] { new Vector3(-0.1f, -0.1f, 0f), new Vector3(0.1f, -0.1f, 0f), new Vector3(-0.1f, 0.1f, 0f), new Vector3(0.1f, 0.1f, 0f) },
        };
    }

    /// <summary>
    /// A grid square turned a quarter clockwise about the board's centre, once per seat.
    /// </summary>
    Vector2 Turn(Vector2 square, int seat)
    {
        for (int i = 0; i < seat; i++)
        {
            square = new Vector2(square.y, 14 - square.x);
        }
        return square;
    }

    Vector3 ToBoard(Vector2 square)
    {
        return new Vector3((square.x - 7) * CELL_SIZE, (square.y - 7) * CELL_SIZE, 0f);
    }
}
