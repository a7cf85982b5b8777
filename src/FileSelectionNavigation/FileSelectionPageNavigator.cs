/*
 * Forward navigation from the wizard's file selection page copies the chosen import file name and
 * path into the selected file page's data, hides the skipped and import progress pages, and
 * returns the selected file page.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using DSUtilities.Templates.Wizard;
using ImportProgress;
using ImportWizard;

namespace FileSelectionNavigation
{
	internal sealed class FileSelectionPageNavigator : PageNavigator
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FileSelectionPageNavigator(Wizard wizard)
		{
			base.Wizard = wizard;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override IPage MoveNext()
		{
			FileSelectionPageData pageData = (FileSelectionPageData)base.Wizard.CurrentPage.GetPageData();
			SelectedFilePageData targetPageData = (SelectedFilePageData)base.Wizard.GetPage(typeof(SelectedFilePage)).GetPageData();
			targetPageData.ImportFileName = pageData.ImportFileName;
			targetPageData.ImportFilePath = pageData.ImportFilePath;
			base.Wizard.GetPage(typeof(SkippedPage)).HidePage();
			base.Wizard.GetPage(typeof(ImportProgressPage)).HidePage();
			return base.Wizard.GetPage(typeof(SelectedFilePage));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override IPage MoveBack()
		{
			// Backward navigation is not offered from this page; null is returned as the previous
			// page.
			return null;
		}
	}
}
