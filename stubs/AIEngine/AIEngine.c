/*
 * Stand-in for the game's native engine, the "AIEngine" library that AIEngine.cs calls through
 * DllImport, written for this project. It keeps one position and plays a simple legal game:
 * the capture of the most valuable piece when there is one, else a legal move picked by a hash
 * of the position. The opening book passed to initGame is not read.
 *
 * Engine rows: the side that moves first (side 0, red) has its back rank on row 9, the other
 * side (side 1) on row 0. A point holds 0 when empty, +kind for side 0 and -kind for side 1.
 */
#include <stdlib.h>

#define ROWS 10
#define COLS 9
#define MAX_MOVES 256
#define NO_MOVE (110 << 24)

enum { GENERAL = 1, ADVISOR, ELEPHANT, HORSE, CHARIOT, CANNON, SOLDIER };

typedef struct { signed char sq[ROWS][COLS]; int side; } Position;
typedef struct { int fr, fc, tr, tc; } Move;

static Position pos;
static int engineType, difficultyLevel, maxSeconds;

static const int orth[4][2] = { { -1, 0 }, { 1, 0 }, { 0, -1 }, { 0, 1 } };
static const int diag[4][2] = { { -1, -1 }, { -1, 1 }, { 1, -1 }, { 1, 1 } };
static const int jump[8][2] = { { -2, -1 }, { -2, 1 }, { 2, -1 }, { 2, 1 },
                                { -1, -2 }, { 1, -2 }, { -1, 2 }, { 1, 2 } };
static const int value[8] = { 0, 100, 2, 2, 4, 9, 5, 1 };

static int onBoard(int r, int c)
{
    return r >= 0 && r < ROWS && c >= 0 && c < COLS;
}

static int sideOf(int piece)
{
    return piece > 0 ? 0 : 1;
}

static int inPalace(int side, int r, int c)
{
    return c >= 3 && c <= 5 && (side == 0 ? r >= 7 && r <= 9 : r >= 0 && r <= 2);
}

static int onOwnHalf(int side, int r)
{
    return side == 0 ? r >= 5 : r <= 4;
}

/* Adds the move when the target is on the board and not held by the mover's own side. */
static void add(const Position *p, Move *list, int *n, int fr, int fc, int tr, int tc)
{
    if (!onBoard(tr, tc) || *n >= MAX_MOVES)
        return;
    int target = p->sq[tr][tc];
    if (target != 0 && sideOf(target) == sideOf(p->sq[fr][fc]))
        return;
    list[(*n)++] = (Move){ fr, fc, tr, tc };
}

/* Moves of one piece by its own rules, without looking at the safety of its general. */
static void pieceMoves(const Position *p, int r, int c, Move *list, int *n)
{
    int side = sideOf(p->sq[r][c]);
    int kind = abs(p->sq[r][c]);
    switch (kind) {
    case GENERAL:
    case ADVISOR:
        for (int i = 0; i < 4; i++) {
            const int *d = kind == GENERAL ? orth[i] : diag[i];
            if (inPalace(side, r + d[0], c + d[1]))
                add(p, list, n, r, c, r + d[0], c + d[1]);
        }
        break;
    case ELEPHANT:
        for (int i = 0; i < 4; i++) {
            int tr = r + 2 * diag[i][0], tc = c + 2 * diag[i][1];
            if (onBoard(tr, tc) && onOwnHalf(side, tr) && p->sq[r + diag[i][0]][c + diag[i][1]] == 0)
                add(p, list, n, r, c, tr, tc);
        }
        break;
    case HORSE:
        for (int i = 0; i < 8; i++) {
            int tr = r + jump[i][0], tc = c + jump[i][1];
            if (onBoard(tr, tc) && p->sq[r + jump[i][0] / 2][c + jump[i][1] / 2] == 0)
                add(p, list, n, r, c, tr, tc);
        }
        break;
    case CHARIOT:
    case CANNON:
        for (int i = 0; i < 4; i++) {
            int screened = 0;
            for (int tr = r + orth[i][0], tc = c + orth[i][1]; onBoard(tr, tc);
                 tr += orth[i][0], tc += orth[i][1]) {
                if (p->sq[tr][tc] == 0) {
                    if (!screened)
                        add(p, list, n, r, c, tr, tc);
                } else if (kind == CHARIOT || screened) {
                    add(p, list, n, r, c, tr, tc);
                    break;
                } else {
                    screened = 1;
                }
            }
        }
        break;
    case SOLDIER:
        add(p, list, n, r, c, r + (side == 0 ? -1 : 1), c);
        if (!onOwnHalf(side, r)) {
            add(p, list, n, r, c, r, c - 1);
            add(p, list, n, r, c, r, c + 1);
        }
        break;
    }
}

static int pseudoMoves(const Position *p, int side, Move *list)
{
    int n = 0;
    for (int r = 0; r < ROWS; r++)
        for (int c = 0; c < COLS; c++)
            if (p->sq[r][c] != 0 && sideOf(p->sq[r][c]) == side)
                pieceMoves(p, r, c, list, &n);
    return n;
}

/* True when the general of side faces the other general on an open file or can be taken. */
static int generalExposed(const Position *p, int side)
{
    int general = side == 0 ? GENERAL : -GENERAL;
    for (int r = 0; r < ROWS; r++)
        for (int c = 0; c < COLS; c++) {
            if (p->sq[r][c] != general)
                continue;
            for (int dr = -1; dr <= 1; dr += 2) {
                int tr = r + dr;
                while (tr >= 0 && tr < ROWS && p->sq[tr][c] == 0)
                    tr += dr;
                if (tr >= 0 && tr < ROWS && p->sq[tr][c] == -general)
                    return 1;
            }
            Move list[MAX_MOVES];
            int n = pseudoMoves(p, 1 - side, list);
            for (int i = 0; i < n; i++)
                if (list[i].tr == r && list[i].tc == c)
                    return 1;
            return 0;
        }
    return 0;
}

static int legalMoves(const Position *p, Move *list)
{
    int n = pseudoMoves(p, p->side, list), kept = 0;
    for (int i = 0; i < n; i++) {
        Position next = *p;
        Move m = list[i];
        next.sq[m.tr][m.tc] = next.sq[m.fr][m.fc];
        next.sq[m.fr][m.fc] = 0;
        if (!generalExposed(&next, p->side))
            list[kept++] = m;
    }
    return kept;
}

static unsigned hashPosition(const Position *p)
{
    unsigned h = 2166136261u;
    for (int r = 0; r < ROWS; r++)
        for (int c = 0; c < COLS; c++)
            h = (h ^ (unsigned char)p->sq[r][c]) * 16777619u;
    return (h ^ (unsigned)p->side) * 16777619u;
}

int setEngine(int type)
{
    engineType = type;
    return 0;
}

int setDifficultyLevel(int AILevel)
{
    difficultyLevel = AILevel;
    return 0;
}

void setMaxTime(int maxTime)
{
    maxSeconds = maxTime;
}

int initGame(const unsigned char *arr, int length)
{
    static const signed char backRank[COLS] = { CHARIOT, HORSE, ELEPHANT, ADVISOR, GENERAL,
                                                ADVISOR, ELEPHANT, HORSE, CHARIOT };
    (void)arr;
    (void)length;
    pos = (Position){ 0 };
    for (int c = 0; c < COLS; c++) {
        pos.sq[9][c] = backRank[c];
        pos.sq[0][c] = -backRank[c];
        if (c % 2 == 0) {
            pos.sq[6][c] = SOLDIER;
            pos.sq[3][c] = -SOLDIER;
        }
    }
    for (int c = 1; c < COLS; c += 6) {
        pos.sq[7][c] = CANNON;
        pos.sq[2][c] = -CANNON;
    }
    return 0;
}

int initPosture(const unsigned char *arr, int length)
{
    pos = (Position){ 0 };
    for (int i = 0; arr != NULL && i + 3 < length; i += 4) {
        int kind = arr[i] + 1, x = arr[i + 1], y = arr[i + 2], side = arr[i + 3];
        if (kind <= SOLDIER && onBoard(9 - y, x) && side <= 1)
            pos.sq[9 - y][x] = (signed char)(side == 0 ? kind : -kind);
    }
    return 0;
}

int generateMove(void)
{
    Move list[MAX_MOVES];
    int n = legalMoves(&pos, list);
    if (n == 0)
        return NO_MOVE;
    int best = -1, bestValue = 0;
    for (int i = 0; i < n; i++) {
        int v = value[abs(pos.sq[list[i].tr][list[i].tc])];
        if (v > bestValue) {
            bestValue = v;
            best = i;
        }
    }
    if (best < 0)
        best = (int)(hashPosition(&pos) % (unsigned)n);
    Move m = list[best];
    return (m.fc << 24) | (m.fr << 16) | (m.tc << 8) | m.tr;
}

int onHumanMove(int row1, int col1, int row2, int col2)
{
    if (onBoard(row1, col1) && onBoard(row2, col2) && pos.sq[row1][col1] != 0) {
        signed char piece = pos.sq[row1][col1];
        pos.sq[row1][col1] = 0;
        pos.sq[row2][col2] = piece;
    }
    pos.side = 1 - pos.side;
    return 0;
}

void freeEngine(void)
{
    pos = (Position){ 0 };
}
