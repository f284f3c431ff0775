// Endless mode alternates normal turns and boss turns.
public enum EndlessTurn
{
    NORMAL,
    BOSS
}

// A difficulty point of 1, 2 or 3 picks the wave type one lower, so the order matters.
public enum EndlessWaveType
{
    NORMAL,
    HARD,
    CRAZY
}

public enum EndlessPvPTurn
{
    NORMAL,
    BOSS
}

// Picked at random from the three values.
public enum EndlessPvPWaveType
{
    NORMAL,
    HARD,
    CRAZY
}
