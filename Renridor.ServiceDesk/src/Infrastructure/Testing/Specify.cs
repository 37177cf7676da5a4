/*
 * Small assertion helpers: Specify.That wraps an actual value in a Specification. Its Should
 * methods compare that value and throw a plain Exception naming the expected and actual values
 * when they differ.
 */
using System;

namespace Renridor.ServiceDesk.Infrastructure.Testing
{
    /// <summary>
    /// Test assertions: Specify.That(actual).ShouldBe...(), failing with an exception.
    /// </summary>
    public static class Specify
    {
        public static Specification<T> That<T>(T actual)
        {
            return new Specification<T>(actual);
        }
    }

    public class Specification<T>
    {
        private readonly T _actual;

        public Specification(T actual)
        {
            _actual = actual;
        }

        public void ShouldBeEqualTo(T expected)
        {
            // object.Equals is used, so two nulls match and boxed value types compare by value.
            if (!Equals(_actual, expected)) Fail("[" + expected + "]");
        }

        public void ShouldNotBeNull()
        {
            if (_actual == null) Fail("not null");
        }

        public void ShouldBeTrue()
        {
            // The boxed true is cast to T, which works when T is bool, bool? or object.
            ShouldBeEqualTo((T)(object)true);
        }

        public void ShouldBeFalse()
        {
            ShouldBeEqualTo((T)(object)false);
        }

        private void Fail(string expected)
        {
            // For example, expected 3 and actual 4 give "Expected [3] but was [4]."
            throw new Exception(string.Format("Expected {0} but was [{1}].", expected, _actual));
        }
    }
}
