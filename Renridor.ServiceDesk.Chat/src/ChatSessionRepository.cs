/*
 * Keeps every stored session by id, creates supporter and user sessions, and removes sessions left
 * idle too long. Scavenging runs only when more than 10 seconds have passed since the last run. It
 * then kills and drops each session whose last touch is more than 15 seconds old. Lookups for
 * unknown ids yield a fresh NullSession rather than failing, and a few timing values are exposed
 * for trace output.
 */
using System;
using System.Collections.Generic;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Environment;

namespace Renridor.ServiceDesk.Chat
{
    [Component(Scope = ObjectScope.Instance)]
    public class ChatSessionRepository
    {
        /// <summary>
        /// Idle limit checked in ScavengeDeadSessions: a session untouched for exactly 15 seconds
        /// survives, while one at 15.1 seconds is removed.
        /// </summary>
        private static readonly TimeSpan _sessionExpirationTime = TimeSpan.FromSeconds(15);
        
        private readonly Dictionary<string, ActiveSession> _allSessions = new Dictionary<string, ActiveSession>();
        private readonly IUniversalDateTimeProvider _dateTimeProvider;
        private DateTime _lastScavengeTime;
        private readonly DateTime _creationTime;

        public ChatSessionRepository(IUniversalDateTimeProvider dateTimeProvider)
        {
            _dateTimeProvider = dateTimeProvider;
            _lastScavengeTime = _dateTimeProvider.CurrentUtcTime;
            _creationTime = _dateTimeProvider.CurrentUtcTime;
        }

        public ChatSession this[string sessionId]
        {
            // Never returns null: an unknown or already removed id gives a new NullSession
            // carrying that id on each call.
            get { return _allSessions.ContainsKey(sessionId) ? _allSessions[sessionId] : new NullSession(sessionId); }
        }

        public void ScavengeDeadSessions()
        {
            // The test is strictly greater: with the last run at t=0, calls at t=7 and t=10 do
            // nothing, and a call at t=14 runs.
            if (_dateTimeProvider.CurrentUtcTime - _lastScavengeTime > TimeSpan.FromSeconds(10))
            {
                _lastScavengeTime = _dateTimeProvider.CurrentUtcTime;

                // Candidates are collected first because removing entries from the dictionary
                // while enumerating its values would throw.
                IList<ChatSession> sessionsToScavenge = new List<ChatSession>();

                foreach (ActiveSession session in _allSessions.Values)
                {
                    if (_dateTimeProvider.CurrentUtcTime - session.LastTouchTime > _sessionExpirationTime)
                        sessionsToScavenge.Add(session);
                }

                foreach (ActiveSession session in sessionsToScavenge)
                {
                    // Kill runs before removal so the dying session can notify its partners;
                    // SupporterSession drops the user from its list in that callback.
                    session.Kill();
                    _allSessions.Remove(session.SessionId);
                }
            }
        }

        public SupporterSession NewSupporterSession()
        {
            SupporterSession session = new SupporterSession(_dateTimeProvider);
            _allSessions.Add(session.SessionId, session);
            return session;
        }

        public UserSession NewUserSession()
        {
            UserSession session = new UserSession(this, _dateTimeProvider);
            // A user session that is not connected to a support session is returned but not
            // stored, so later lookups of its id yield a NullSession and scavenging never sees it.
            if (session.IsConnectedToSupportSession)
                _allSessions.Add(session.SessionId, session);
            return session;
        }

        public int SessionCount
        {
            get { return _allSessions.Count; }
        }

        public TimeSpan TimeElapsedSinceLastScavenge
        {
            get { return _dateTimeProvider.CurrentUtcTime - _lastScavengeTime; }
        }

        public TimeSpan RepositoryAge
        {
            get { return _dateTimeProvider.CurrentUtcTime - _creationTime;}
        }


        /// <summary>
        /// Each enumeration walks the live dictionary, so adding or removing sessions during it
        /// throws.
        /// </summary>
        public IEnumerable<SupporterSession> SupporterSessions
        {
            get
            {
                foreach (ActiveSession session in _allSessions.Values)
                {
                    if (session is SupporterSession)
                        yield return session as SupporterSession;
                }
            }
        }
    }
}
