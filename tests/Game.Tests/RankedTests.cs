using Qualifying;
using Xunit;

public class RankedTests
{
    // The ranked entry's create-team call: the reply's team id and score are kept and the reply
    // reaches the handle the entry panel registers (QualifyingEnterComponent.OnEnable).
    [Fact]
    public void CreateTeamReplyReachesTheEntryHandle()
    {
        GameRun.Boot();
        QualifyingNetConfig.CreateTeamBase reply = null;
        QualifyingNetManager.S2C_CreateTeamHandle handle = d => reply = d;
        QualifyingNetManager.Instance.CreateTeamHandle += handle;
        try
        {
            QualifyingNetManager.Instance.C2S_CreateTeam();
            GameRun.Frames(15);
        }
        finally
        {
            QualifyingNetManager.Instance.CreateTeamHandle -= handle;
        }
        Assert.NotNull(reply);
        Assert.StartsWith("Q", QualifyingDataManager.Instance.TeamId);
        Assert.Equal(reply.data.teamId, QualifyingDataManager.Instance.TeamId);
        Assert.Equal(UserDataManager.Instance.UserId, reply.data.members[0].userId);
        Assert.False(UIManager.IsLoading());
    }

    // The segment table: each tier's starts get the next tier's first score (the last one
    // Int32.MaxValue) as their upper bound; a score gives its tier, section, sections above and
    // the fill of its section.
    [Theory]
    [InlineData(-5, Segment.NONE, 0, 0, -1f)]
    [InlineData(250, Segment.BRONZE, 3, 1, 0.5f)]
    [InlineData(700, Segment.GOLD, 1, 1, 0f)]
    public void SegmentTable(int score, Segment segment, int section, int index, float rate)
    {
        QualifyingDataManager.Instance.ParseQualifyingRankData("[[0,100,200],[300,500],[700]]");
        QualifyingRankData d = QualifyingDataManager.Instance.GetSegment(score);
        Assert.Equal(segment, d.segment);
        Assert.Equal(section, d.section);
        Assert.Equal(index, d.index);
        if (rate >= 0) Assert.Equal(rate, QualifyingDataManager.Instance.GetScoreRate(d), 3);
    }
}
