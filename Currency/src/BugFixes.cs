/*
 * Walks a directory tree depth-first, subdirectories before their parent's files, and clears the
 * read-only attribute on every read-only file by setting its attributes to Archive.
 */
using System.IO;
namespace Currency
{
	public class BugFixes
	{
		private void FixFiles(DirectoryInfo dinfo)
		{
			FileInfo[] fi=dinfo.GetFiles();

			foreach(FileInfo f in fi)
			{
				if((f.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					f.Attributes = FileAttributes.Normal;
					f.Attributes = FileAttributes.Archive;
				}
			}
		}

		private void TreeBrowser(DirectoryInfo di)
		{
			DirectoryInfo[] dinfo=di.GetDirectories();
			foreach(DirectoryInfo info in dinfo)
			{
				TreeBrowser(info);
			}
			FixFiles(di);
		}

		public void FixReadOnlyFiles(DirectoryInfo di)
		{
			TreeBrowser(di);
		}

	}
}
