/*
 * Checks that a LoaderArgs given back through Recover is cleared and is the next one Impl returns,
 * and that the call after that yields a different instance.
 */
using Xunit;

public class PoolManagerTests
{
    [Fact]
    public void RecoveredInstancesAreResetAndHandedOutAgain()
    {
        var pool = new PoolManager();
        var args = pool.Impl<LoaderArgs>();
        args.Init(7, "path", null, null);

        pool.Recover(args);
        var again = pool.Impl<LoaderArgs>();
        var fresh = pool.Impl<LoaderArgs>();

        Assert.Same(args, again);
        Assert.Equal(0u, again.AsyncId);
        Assert.Null(again.Path);
        Assert.NotSame(again, fresh);
    }
}
