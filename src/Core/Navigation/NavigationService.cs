/*
 * Tracks the current page and raises OnNavigated after each change, even when the same page is set
 * again. Handlers read CurrentPage to learn the new page.
 */
using log4net;
using System;
using IxlaZa.Core.Logging;

namespace IxlaZa.Core.Navigation
{
    public class NavigationService
    {
        private static readonly ILog Log = AppLogger.For<NavigationService>();

        public AppPage CurrentPage => _currentPage;
        public event Action? OnNavigated;

        private AppPage _currentPage;

        public void NavigateTo(AppPage page)
        {
            _currentPage = page;
            Log.Debug($"Navigated to {page}");
            OnNavigated?.Invoke();
        }
    }
}
