/*
 * Runs a blocking loop that periodically calls each known help desk instance at its
 * schedulertrigger URL, spreading the calls over the configured scheduler interval. Start asks
 * HelpDeskInstanceManager for the instances each round. It keeps one WebTriggerThread per instance
 * URL in a table, so every instance keeps reusing its own cookie container. Each call runs on its
 * own thread, and an instance is skipped while its previous call is still running. Stop sets a
 * flag that the loop checks during its per-instance waits.
 */
using System;
using System.Collections;
using System.Net;
using System.Threading;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;

namespace Renridor.ServiceDesk.WebUserInterface.Instancing
{
    /// <summary>
    /// Holds the state for one instance: its info, the thread of its latest call, and a cookie
    /// container shared by every request to that instance, so cookies from one response are sent
    /// with the next request.
    /// </summary>
    public class WebTriggerThread
    {
        private HelpdeskInstanceInfo _instance;
        private Thread _activeThread;
        private CookieContainer _cookieContainer = new CookieContainer();

        public WebTriggerThread(HelpdeskInstanceInfo instance)
        {
            _instance = instance;
        }

        public Thread ActiveThread
        {
            get { return _activeThread; }
            set { _activeThread = value; }
        }

        /// <summary>
        /// Sends one request and closes the response without reading its body. Any failure is
        /// logged and swallowed, so the calling thread ends quietly.
        /// </summary>
        public void FireThread()
        {
            WebResponse response = null;

            try
            {
                HttpWebRequest request = WebRequest.Create(_instance.FullUrl + "schedulertrigger") as HttpWebRequest;
                request.Credentials = CredentialCache.DefaultCredentials;
                request.UserAgent = "Renridor Help Desk Scheduler Service";
                request.KeepAlive = true;
                request.CookieContainer = _cookieContainer;
                response = request.GetResponse();
            }
            catch (Exception e)
            {
                Logger.Error(this, e, "Exception occured while doing web request to fire scheduler using scheduler trigger with URL: [{0}].", _instance.FullUrl + "schedulertrigger");
            }
            finally
            {
                if (null != response)
                    response.Close();
            }
        }
    }

    [Component(Scope = ObjectScope.Singleton)]
    public class TaskSchedulerTrigger
    {
        private bool _shutdown;

        public void Start()
        {
            Hashtable webTriggerThreads = new Hashtable();

            WebUserInterface.Infrastructure.ConfigurationProvider config = IoC.Container.Resolve<WebUserInterface.Infrastructure.ConfigurationProvider>();
            HelpDeskInstanceManager manager = IoC.Container.Resolve<HelpDeskInstanceManager>();

            // To let the services start and propagate their instance info to database
            Thread.Sleep(TimeSpan.FromMinutes(1));

            // The enable flag is re-read at the start of every round, and each round sleeps one
            // more minute before it lists the instances.
            while (config.Config.Scheduler.Enable)
            {
                Thread.Sleep(TimeSpan.FromMinutes(1));

                HelpdeskInstanceInfo[] instances = manager.SearchForInstances();

                foreach (HelpdeskInstanceInfo instance in instances)
                {
                    // Spreads one interval, in minutes, over all instances. With interval 5 and 2
                    // instances, 5 × 60 000 / 2 gives 150 000 ms, a 2.5-minute wait before each
                    // call. With 10 instances the result is 30 000 ms, which is raised to the 60
                    // 000 ms floor.
                    double rawDelta = config.Config.Scheduler.Interval * 60.0 * 1000.0 / instances.Length;

                    // Make sure the delta is not lower than a minute
                    if (rawDelta < 60000.0)
                        rawDelta = 60000.0;
                    
                    TimeSpan delta = TimeSpan.FromMilliseconds(rawDelta);

                    // Sleep max 1 second at a time, just because we can't rely on Thread.Sleep to stop in immediatly
                    bool doSleep = true;
                    // Waits in one-second steps and checks the shutdown flag after each step, so a
                    // Stop that comes during these waits ends Start within about a second.
                    while (doSleep)
                    {
                        if (delta <= TimeSpan.FromSeconds(1))
                        {
                            Thread.Sleep(delta);
                            doSleep = false;
                        }
                        else
                        {
                            Thread.Sleep(TimeSpan.FromSeconds(1));
                            delta -= TimeSpan.FromSeconds(1);
                        }
                        
                        if (_shutdown) return;
                    }

                    // The instance may miss the info about some instances, so we need to check for a circumstances (e.g. static cache is not expired, but there are new instances registered)
                    WebTriggerThread thread;

                    // Instances are keyed by FullUrl. If the previous call thread for a URL has
                    // not reached Stopped, that instance is passed over for this round, so at most
                    // one call per URL is in flight.
                    if (webTriggerThreads.Contains(instance.FullUrl))
                    {
                        thread = webTriggerThreads[instance.FullUrl] as WebTriggerThread;

                        // We will reuse the info only if thread has exited already
                        if (ThreadState.Stopped != thread.ActiveThread.ThreadState)
                            continue;
                    }
                    else
                    {
                        thread = new WebTriggerThread(instance);
                        webTriggerThreads.Add(instance.FullUrl, thread);
                    }
                    
                    // A new Thread is created for every call, because a finished thread cannot be
                    // started again.
                    thread.ActiveThread = new Thread(thread.FireThread);
                    thread.ActiveThread.Start();
                }
            }
        }

        public void Stop()
        {
            _shutdown = true;
        }
    }
}
