using Assets.Scripts.AIBehaveRuntime;
using garvoVo.Logic.CXG.AI;
using garvoVo.Logic.CXG.Model;

/// <summary>
/// Computer players of the rules library by AI level: each level searches the turn
/// (CXGTreeSearchAI) with the weights row of that level in the embedded parameter table, as the
/// server's computer players do.
/// </summary>
public class AIHolder : AIHolderBase<IAIObject<ICXGAI, Game>, ICXGAI, Game>
{
    protected override IAIObject<ICXGAI, Game> CreateAI(int level)
    {
        return new AIObject(new CXGTreeSearchAI(true, 10, 1000, "garvoVo.Logic.CXG.AI.aiParams.csv", level));
    }

    private class AIObject : IAIObject<ICXGAI, Game>
    {
        public AIObject(ICXGAI ai)
        {
            AI = ai;
        }

        public ICXGAI AI { get; private set; }
    }
}
