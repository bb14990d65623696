/*
 * Checks that the app, started through the phone host, shows the main page first with its view
 * model bound.
 */
using System.IO;
using FENNORIX.ViewModels;
using FENNORIX.Views;
using PhoneHost;
using Xunit;

namespace FENNORIX.Tests
{
    [Collection("App")]
    public class StartTests
    {
        readonly AppFixture f;
        public StartTests(AppFixture f) { this.f = f; }

        [Fact]
        public void AppStartsThroughThePhoneAndOpensItsFirstPageWithItsViewModel()
        {
            var page = Assert.IsType<MainPage>(f.FirstPage);
            Assert.IsType<MainPageViewModel>(page.BindingContext);
        }
    }
}
