using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using BrIThY0IN7rJhXbN5Rs;
using DSUtilities.Templates.Wizard;
using EmlA6d0gt3MeyODLrwI;
using ImportProgress;
using kr0hYI0sybR4M2xLKAu;
using j5bTGG0b2YBXkREdtvN;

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
			// The file name and path picked on this page are copied to the next page's data so
			// that later steps use the same file.
			LyHBCH0i5gOHGZdY1Hj pageData = (LyHBCH0i5gOHGZdY1Hj)base.Wizard.CurrentPage.GetPageData();
			RURImV0n3aw9WxDjtms targetPageData = (RURImV0n3aw9WxDjtms)base.Wizard.GetPage(typeof(hPBgqq0RR5UsZX6uudu)).GetPageData();
			targetPageData.ImportFileName = pageData.ImportFileName;
			targetPageData.ImportFilePath = pageData.ImportFilePath;
			// These pages are hidden so the wizard skips them after this step.
			base.Wizard.GetPage(typeof(JuGYHu0MNIuC9y4I2MB)).HidePage();
			base.Wizard.GetPage(typeof(ImportProgressPage)).HidePage();
			return base.Wizard.GetPage(typeof(hPBgqq0RR5UsZX6uudu));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override IPage MoveBack()
		{
			// Null means there is no earlier page, so this page is the first step of the wizard.
			return null;
		}
	}
}
