/*
 * Checks that ExpressionParser short-circuits && and ||, so a registered function on the right
 * side runs only when the left side leaves the result open. It also checks that an unregistered
 * function name throws FormatException.
 */
using System.Collections.Generic;
using Xunit;

public class ExpressionParserTests
{
    [Fact]
    public void ConditionsCallFunctionsOnlyWhereTheResultStillMatters()
    {
        var parser = new ExpressionParser();
        var calls = new List<string>();
        parser.AddFunction("GetBuildAmount", args => { calls.Add("amount:" + args[0]); return 3; });
        parser.AddFunction("CloseUi", args => { calls.Add("close:" + args[0]); return null; });

        Assert.Equal(true, parser.Run("GetBuildAmount(1001) >= 2 && !(1 > 2)", false));
        Assert.Equal(false, parser.Run("GetBuildAmount(1001) > 3 && CloseUi('TaskMenuPanel')", false));
        Assert.Equal(true, parser.Run("GetBuildAmount(1001) == 3 || CloseUi(TaskMenuPanel)", false));

        // There is one amount call per Run and no close call, because the left side settles each
        // result: 3 > 3 is false for &&, and 3 == 3 is true for ||.
        Assert.Equal(new[] { "amount:1001", "amount:1001", "amount:1001" }, calls);
        Assert.Throws<System.FormatException>(() => parser.Run("Unknown(1)", false));
    }
}
