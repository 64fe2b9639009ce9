using Xunit;

namespace PelleLor.SPS.Tests
{
    public class AccountJobTests
    {
        [Fact]
        public void SignInOpensThePendingTasksAndTheNextStartGoesStraightThere()
        {
            using (var session = new AppSession())
            {
                var screen = session.SignIn();
                Assert.Contains("Pending", screen);
                Assert.Contains("Pending", session.Start());
            }
        }
    }
}
