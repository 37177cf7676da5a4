/*
 * NUnit fixture that tests TaggingService with Rhino Mocks dynamic mocks. Each test records canned
 * results with SetupResult, calls ReplayAll, and then runs the service. One ignored test drives
 * Tag on an existing user through a mocked IoC container. Two tests check the comma-joined public
 * tag string for a new entity and for an existing one.
 */
using System;
using System.Collections.Generic;
using NUnit.Framework;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.DataAccess;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Rhino.Mocks;

namespace Renridor.ServiceDesk.Automation.Tagging
{
    [TestFixture]
    public class TaggingServiceTest
    {
        private MockRepository mocks;

        [SetUp]
        public void PrepareMocks()
        {
            // A fresh repository for every test keeps recorded results from leaking between tests.
            mocks = new MockRepository();
        }

        [Test, Ignore("Too complex")]
        public void TestDoTag()
        {
            FakeDataRepository fdr = new FakeDataRepository();

            // The extra argument is passed to the repository's base constructor.
            EntityInfoRepository eir = mocks.DynamicMock<EntityInfoRepository>(fdr);

            MockableIoCContainer container = mocks.DynamicMock<MockableIoCContainer>();
            // The mocked container answers the Resolve calls that Tag makes for the repository and
            // for new EntityInfo objects. SetMockingEnvironment installs this container for IoC.
            SetupResult.For(container.Resolve(typeof(EntityInfoRepository))).Return(eir);
            SetupResult.For(container.Resolve(typeof(EntityInfo))).Return(new EntityInfo());
            IoC.SetMockingEnvironment(container);

            User u = mocks.DynamicMock<User>();
            // With IsNew false, Tag takes the lookup-and-reconcile path instead of creating a
            // record.
            SetupResult.For(u.IsNew).Return(false);
            SetupResult.For(u.ID).Return(12L);

            User u2 = mocks.DynamicMock<User>();
            SetupResult.For(u2.ID).Return(2L);

            TagRepository tfup = mocks.DynamicMock<TagRepository>(fdr);

            FakeDataRepository.FakeQueryResult resultu = new FakeDataRepository.FakeQueryResult(new List<TagImpl>());
            FakeDataRepository.FakeQueryResult resultr = new FakeDataRepository.FakeQueryResult(new List<TagImpl>());

            // These results apply only when the call uses exactly u, u2 and EntityType.User. The
            // empty result lists mean there are no stored tags to reconcile.
            SetupResult.For(tfup.GetPrivateTagsForTaggedEntityByUser(u, EntityType.User, u2)).Return(resultr);
            SetupResult.For(tfup.GetPublicTagsForTaggedEntity(u, EntityType.User)).Return(resultu);

            TaggingService ts = new TaggingService(new FakeEntityFactory(), tfup);

            EntityInfo eifup = new EntityInfo(EntityType.User, 12L);
            // ID 12 matches u.ID, so GetByTaggee returns this existing record.
            SetupResult.For(eir.GetByTaggee(EntityType.User, 12L)).Return(eifup);

            // Switches the mocks from recording to replay, so every SetupResult must come before
            // this call.
            mocks.ReplayAll();

            // Null lists are treated as empty, and with no stored tags, Tag adds and removes
            // nothing.
            ts.Tag(u, EntityType.User, u2, null, null);
        }

        [Test]
        public void TestGetPublicTagsAsStringForTaggedEntityReturnsEmptyStringForNewEntity()
        {
            IEntity fuo = mocks.DynamicMock<IEntity>();
            // IsNew true makes the service return before it touches the repository.
            SetupResult.For(fuo.IsNew).Return(true);
            TaggingService ts = new TaggingService(new FakeEntityFactory(), mocks.DynamicMock<TagRepository>(new FakeDataRepository()));
            mocks.ReplayAll();

            Assert.AreEqual(String.Empty, ts.GetPublicTagsAsStringForTaggedEntity(fuo, EntityType.User));
        }

        [Test]
        public void TestGetPublicTagsAsStringForTaggedEntity2()
        {
            IEntity fuo = mocks.DynamicMock<IEntity>();
            SetupResult.For(fuo.IsNew).Return(false);

            TagRepository tfup = mocks.DynamicMock<TagRepository>(new FakeDataRepository());
            
            List<TagImpl> lt = new List<TagImpl>();
            lt.Add(new TagImpl() { Name = "tag1" });
            lt.Add(new TagImpl() { Name = "tag2" });
            FakeDataRepository.FakeQueryResult rfup = new FakeDataRepository.FakeQueryResult(lt);
            SetupResult.For(tfup.GetPublicTagsForTaggedEntity(fuo, EntityType.User)).Return(rfup);

            TaggingService ts = new TaggingService(new FakeEntityFactory(), tfup);
            
            mocks.ReplayAll();

            // The trailing ", " left by joining is trimmed away, leaving "tag1, tag2".
            Assert.AreEqual("tag1, tag2", ts.GetPublicTagsAsStringForTaggedEntity(fuo, EntityType.User));
        }
    }
}
