/*
 * Creates an EKI_FILE entity with a temporary ISN and registers it in Changes, fills CONTENTS from
 * a file on disk, and reads saved contents back through a named scalar query keyed by ISN_FILE.
 * Create, or another assignment of Entity, must come first, because the other methods use the
 * Entity it sets.
 */
using System.IO;
using Briraria.Delo.Common;
using Briraria.Delo.Abstractions;
using Briraria.Delo.Model;

namespace Briraria.Delo96.Api.Entities.Helpers
{
	public class EKI_FILE_Helper : TypedHelper<EKI_FILE_Entity>
	{
		public EKI_FILE_Helper() : base()
		{
		}

		public EKI_FILE_Helper(RequestContextBase context) : base(context)
		{
		}

		public EKI_FILE_Entity Create(string filename, int fileKind)
		{
			Entity = EntityUpdateHelper.CreateEmpty<EKI_FILE_Entity>();
			Entity.ISN_FILE = Changes.CreateTempISN();
			Entity.FILE_KIND = fileKind;
			// Only the name part is stored, so a path such as C:\in\a.xml is saved as a.xml.
			Entity.FILE_NAME = Path.GetFileName(filename);
			Changes.Put(Entity);
			return Entity;
		}

		public void SetContent(string fileName)
		{
			Entity.CONTENTS = File.ReadAllBytes(fileName);
		}

		public void GetContent(Stream place)
		{
			var content = (byte[])WorkContext.Current.Head.FetchScalar("EKI_FILE_Entity$GetContent", Entity.ISN_FILE);
			place.Write(content, 0, content.Length);
		}

		public byte[] GetContent()
		{
			var content = (byte[])WorkContext.Current.Head.FetchScalar("EKI_FILE_Entity$GetContent", Entity.ISN_FILE); 
			return content;
		}
	}
}
