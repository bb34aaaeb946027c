/*
 * Calls the page's private ValidateFields through reflection on an uninitialised ForgotPwd,
 * without running any page lifecycle. The cases show that a comma-separated type list accepts a
 * value matching any one listed type, and that an empty type accepts an empty value.
 */
using System.Reflection;
using System.Runtime.Serialization;
using Xunit;

namespace netTradingDS.Tests
{
    /// <summary>
    /// The rules that the page's jobs rest on.
    /// </summary>
    public class RulesTests
    {
        [Theory]
        [InlineData("E", "client@example.com", true)]
        [InlineData("E", "client@example", false)]
        [InlineData("M", "9876543210", true)]
        [InlineData("M", "98765 43210", false)]
        [InlineData("P", "abcde1234f", true)]
        [InlineData("P", "ABCD12345F", false)]
        [InlineData("E,M", "9876543210", true)]
        [InlineData("E,M", "ABCDE1234F", false)]
        [InlineData("E,P", "ABCDE1234F", true)]
        [InlineData("M,P", "client@example.com", false)]
        [InlineData("E,M,P", "client@example.com", true)]
        [InlineData("E,M,P", "12345", false)]
        [InlineData("", "", true)]
        public void ParameterValidationTypes(string validationType, string value, bool valid)
        {
            // GetUninitializedObject skips every constructor, so ValidateFields must not rely on
            // page state.
            ForgotPwd page = (ForgotPwd)FormatterServices.GetUninitializedObject(typeof(ForgotPwd));
            MethodInfo validateFields = typeof(ForgotPwd).GetMethod("ValidateFields", BindingFlags.NonPublic | BindingFlags.Instance);

            Assert.Equal(valid, (bool)validateFields.Invoke(page, new object[] { validationType, value }));
        }
    }
}
