using System;
using System.Threading;
using Xunit;

// The engine's jobs through its public calls, as the screens use them.
public class EngineTests
{
    private static ChessClassicEngine NewEngine(bool againstComputer = false)
    {
        ChessClassicEngine engine = new ChessClassicEngine();
        engine.isAgainstComputer = againstComputer;
        if (againstComputer) engine.myColor = "computerBlack";
        return engine;
    }

    private static void Wait(ChessClassicEngine engine)
    {
        for (int i = 0; i < 3000 && !engine.IsFinished; i++) Thread.Sleep(10);
        Assert.True(engine.IsFinished);
    }

    private static void Play(ChessClassicEngine engine, params string[] moves)
    {
        foreach (string move in moves)
        {
            engine.UpdateMove(move);
            Wait(engine);
        }
    }

    private static char At(ChessClassicEngine engine, string square) =>
        " PRNBQKprnbqk"[engine.GetPieceAt(square[0] - 'a', square[1] - '1')];

    [Fact]
    public void PlayerMoveIsRecordedAndPassesTheTurn()
    {
        ChessClassicEngine engine = NewEngine();
        engine.PutMove("e2", "e4", null, false);
        Wait(engine);
        Assert.Equal(new[] { "P", "e2", "e4", "n", "n", "n", "n", "n", "n", "y" }, engine.gameMove);
        Assert.Equal("Pe4", engine.sanMove);
        Assert.Equal("black", engine.GameTurn);
        Assert.Equal('P', At(engine, "e4"));
        Assert.Equal(' ', At(engine, "e2"));
    }
}
