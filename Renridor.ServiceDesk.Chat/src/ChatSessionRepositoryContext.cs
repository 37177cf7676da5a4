/*
 * Drives the repository with a fake clock to check scavenge throttling and idle expiry. Setup
 * creates two supporters at t=0 and t=5 and a user at t=20. It leaves the clock at t=25, with the
 * repository's last scavenge still at t=0.
 */
using System;
using NUnit.Framework;
using Renridor.ServiceDesk.Infrastructure.Environment;
using Renridor.ServiceDesk.Infrastructure.Testing;

namespace Renridor.ServiceDesk.Chat
{
    [TestFixture]
    public class ChatSessionRepositoryContext
    {
        private readonly DateTime _begginingOfTime = DateTime.Now;
        private FakeDateTimeProvider _dateTimeProvider;
        private ChatSessionRepository _chatSessionRepository;
        private ChatSession _oldestChatSession;
        private ChatSession _newestChatSession;
        private ChatSession _middleChatSession;

        [SetUp]
        public void SetUpChatSessionRepository()
        {
            // Each test gets a fresh clock and repository, so scavenges in one test do not affect
            // the other.
            _dateTimeProvider = new FakeDateTimeProvider(_begginingOfTime);
            _chatSessionRepository = new ChatSessionRepository(_dateTimeProvider);
            _oldestChatSession = _chatSessionRepository.NewSupporterSession();
            _dateTimeProvider.CurrentTime += TimeSpan.FromSeconds(5);
            _middleChatSession = _chatSessionRepository.NewSupporterSession();
            _dateTimeProvider.CurrentTime += TimeSpan.FromSeconds(15);
            _newestChatSession = _chatSessionRepository.NewUserSession();
            _dateTimeProvider.CurrentTime += TimeSpan.FromSeconds(5);
        }

        [Test]
        public void Should_Not_Perform_Scavenges_More_Frequently_Than_Every_Ten_Seconds()
        {
            // At t=25, 25 s have passed since the last run, which exceeds 10 s, so a scavenge runs
            // and the elapsed time resets to zero. It also removes the sessions from t=0 and t=5,
            // idle 25 s and 20 s.
            _chatSessionRepository.ScavengeDeadSessions();
            Specify.That(_chatSessionRepository.TimeElapsedSinceLastScavenge).ShouldBeEqualTo(TimeSpan.Zero);

            _dateTimeProvider.CurrentTime += TimeSpan.FromSeconds(7);
            // At t=32 only 7 s have passed, so no scavenge runs.
            _chatSessionRepository.ScavengeDeadSessions();
            Specify.That(_chatSessionRepository.TimeElapsedSinceLastScavenge).ShouldBeEqualTo(TimeSpan.FromSeconds(7));

            _dateTimeProvider.CurrentTime += TimeSpan.FromSeconds(7);
            // At t=39, 14 s have passed since the last run, so it runs again.
            _chatSessionRepository.ScavengeDeadSessions();
            Specify.That(_chatSessionRepository.TimeElapsedSinceLastScavenge).ShouldBeEqualTo(TimeSpan.Zero);

            _dateTimeProvider.CurrentTime += TimeSpan.FromSeconds(5);
            // At t=44 only 5 s have passed, so it is skipped.
            _chatSessionRepository.ScavengeDeadSessions();
            Specify.That(_chatSessionRepository.TimeElapsedSinceLastScavenge).ShouldBeEqualTo(TimeSpan.FromSeconds(5));
        }

        [Test]
        public void Should_Scavenge_Session_Iff_Idle_More_ThanTenSeconds()
        {
            // Touching at t=25 resets the middle session's idle time to zero. The oldest session
            // is idle 25 s, over 15, so it is killed; the newest is idle 5 s and is kept.
            _middleChatSession.Touch();

            _chatSessionRepository.ScavengeDeadSessions();
            
            Specify.That(_oldestChatSession.Alive).ShouldBeFalse();
            Specify.That(_middleChatSession.Alive).ShouldBeTrue();
            Specify.That(_newestChatSession.Alive).ShouldBeTrue();
        }

    }
}
