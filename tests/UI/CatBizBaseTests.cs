using System;
using System.Reflection;
using NetClient;
using Xunit;

namespace Tests.UI
{
    // What every window presenter gets from its base: it hears of a rebuilt logic session while it
    // lives, and is let go once.
    [Collection("Engine")]
    public class CatBizBaseTests
    {
        // Raises the logic session's "built" event, as a reconnect does.
        private static void SessionBuilt()
        {
            FieldInfo field = typeof(Session).GetField("a_SessionBuiltEvent", BindingFlags.Instance | BindingFlags.NonPublic);
            Action built = (Action)field.GetValue(LogicSession.Instance);
            if (built != null)
            {
                built();
            }
        }

        // A reconnect reaches a living biz's window through OnReconnected; after Dispose (which the
        // window may call more than once) nothing more arrives.
        [Fact]
        public void ReconnectReachesTheWindowUntilTheBizIsDisposed()
        {
            GeneralRuleBiz biz = new GeneralRuleBiz(102);
            int heard = 0;
            biz.OnReconnected += () => heard++;

            SessionBuilt();
            biz.Dispose();
            biz.Dispose();
            SessionBuilt();

            Assert.Equal(1, heard);
            Assert.Equal(102, biz.ruleId);
        }
    }
}
