/*
 * Checks how a new user session is spread across supporter sessions. Setup creates three user
 * sessions before any supporter exists. It then calls AssignToSupporter on two of them while one
 * supporter exists, and on the third after a second supporter joins.
 */
using NUnit.Framework;
using Renridor.ServiceDesk.Infrastructure.Environment;
using Renridor.ServiceDesk.Infrastructure.Testing;


namespace Renridor.ServiceDesk.Chat
{
    [TestFixture]
    public class ChatSessionTest
    {
        private FakeDateTimeProvider _dateTimeProvider;
        private ChatSessionRepository _chatSessionRepository;
        private UserSession _userSession1;
        private UserSession _userSession2;
        private UserSession _userSession3;
        private SupporterSession _supporterSession1;
        private SupporterSession _supporterSession2;

        [SetUp]
        public void SetUpSeveralChatSessions()
        {
            _dateTimeProvider = new FakeDateTimeProvider();
            _chatSessionRepository = new ChatSessionRepository(_dateTimeProvider);
            
            _userSession1 = _chatSessionRepository.NewUserSession();
            _userSession2 = _chatSessionRepository.NewUserSession();
            _userSession3 = _chatSessionRepository.NewUserSession();

            _supporterSession1 = _chatSessionRepository.NewSupporterSession();
            _userSession1.AssignToSupporter();
            _userSession2.AssignToSupporter();

            _supporterSession2 = _chatSessionRepository.NewSupporterSession();
            _userSession3.AssignToSupporter();
        }



        [Test]
        public void User_Session_Should_Assign_Itself_To_Supporter_With_Least_Users()
        {
            // The check compares the first supporter's count after assignment with the second
            // supporter's count before it. With counts of 2 and 1, it passes when the new user
            // goes to the second supporter, leaving the first at 2 = 1 + 1.
            UserSession user = _chatSessionRepository.NewUserSession();
            int currenUsersForSupporter2 = _supporterSession2.CurrentNumberOfUsers;
            user.AssignToSupporter();
            Specify.That(_supporterSession1.CurrentNumberOfUsers).ShouldBeEqualTo(currenUsersForSupporter2 + 1);
        }
    }
}
