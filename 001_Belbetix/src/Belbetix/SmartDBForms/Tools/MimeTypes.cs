/*
 * Resolves a MIME type string from the extension of a file name, using a fixed lookup table. The
 * table is built on the first read of the Table property and kept in a static field for every
 * later call. GetMimeTypeFromFileName takes the last extension with Path.GetExtension and looks it
 * up, ignoring case. It falls back to the entry stored under .* when the name has no extension,
 * cannot be parsed, or has an extension the table does not hold. As long as the .* entry stays in
 * the table, the result is never null or empty.
 */
using System;
using System.Collections;

namespace Belbetix.SmartDBForms.Tools
{
	/// <summary>
	/// Maps file name extensions to MIME types.
	/// </summary>
	public class MimeTypes
	{
		/// <summary>
		/// Null until the first read of Table; after that it holds the finished map for all later
		/// calls.
		/// </summary>
		static Hashtable _table;
		private static Hashtable Table
		{
			get
			{
				// There is no lock here, so callers that arrive together may each build a table,
				// and the last assignment is the one kept; the entries are identical, so either
				// copy gives the same answers.
				if (_table == null)
				{
					// The comparer makes keys case-insensitive, so .PDF and .Pdf find the .pdf
					// entry; 200 is only the initial capacity, and the table grows if more entries
					// are added.
					Hashtable table = new Hashtable(200, StringComparer.InvariantCultureIgnoreCase);
					// application extension type pairs
					table.Add(".png", "image/png");
					// Hashtable.Add throws ArgumentException for a key already present. With the
					// case-insensitive comparer, a key that differs only in case counts as present
					// too. So each extension may appear once, though many keys may share one type.
					table.Add(".323", "text/h323");
					table.Add(".asx", "video/x-ms-asf");
					table.Add(".acx", "application/internet-property-stream");
					table.Add(".ai", "application/postscript");
					table.Add(".aif", "audio/x-aiff");
					table.Add(".aiff", "audio/aiff");
					table.Add(".axs", "application/olescript");
					table.Add(".aifc", "audio/aiff");
					table.Add(".asr", "video/x-ms-asf");
					table.Add(".avi", "video/x-msvideo");
					table.Add(".asf", "video/x-ms-asf");
					table.Add(".au", "audio/basic");
					table.Add(".application", "application/x-ms-application");
					table.Add(".bin", "application/octet-stream");
					table.Add(".bas", "text/plain");
					table.Add(".bcpio", "application/x-bcpio");
					table.Add(".bmp", "image/bmp");
					table.Add(".cdf", "application/x-cdf");
					table.Add(".cat", "application/vndms-pkiseccat");
					table.Add(".crt", "application/x-x509-ca-cert");
					table.Add(".c", "text/plain");
					table.Add(".css", "text/css");
					table.Add(".cer", "application/x-x509-ca-cert");
					table.Add(".crl", "application/pkix-crl");
					table.Add(".cmx", "image/x-cmx");
					table.Add(".csh", "application/x-csh");
					table.Add(".cod", "image/cis-cod");
					table.Add(".cpio", "application/x-cpio");
					table.Add(".clp", "application/x-msclip");
					table.Add(".crd", "application/x-mscardfile");
					table.Add(".deploy", "application/octet-stream");
					table.Add(".dll", "application/x-msdownload");
					table.Add(".dot", "application/msword");
					table.Add(".doc", "application/msword");
					table.Add(".dvi", "application/x-dvi");
					table.Add(".dir", "application/x-director");
					table.Add(".dxr", "application/x-director");
					table.Add(".der", "application/x-x509-ca-cert");
					table.Add(".dib", "image/bmp");
					table.Add(".dcr", "application/x-director");
					table.Add(".disco", "text/xml");
					table.Add(".exe", "application/octet-stream");
					table.Add(".etx", "text/x-setext");
					table.Add(".evy", "application/envoy");
					table.Add(".eml", "message/rfc822");
					table.Add(".eps", "application/postscript");
					table.Add(".flr", "x-world/x-vrml");
					table.Add(".fif", "application/fractals");
					table.Add(".gtar", "application/x-gtar");
					table.Add(".gif", "image/gif");
					table.Add(".gz", "application/x-gzip");
					table.Add(".hta", "application/hta");
					table.Add(".htc", "text/x-component");
					table.Add(".htt", "text/webviewhtml");
					table.Add(".h", "text/plain");
					table.Add(".hdf", "application/x-hdf");
					table.Add(".hlp", "application/winhlp");
					table.Add(".html", "text/html");
					table.Add(".htm", "text/html");
					table.Add(".hqx", "application/mac-binhex40");
					table.Add(".isp", "application/x-internet-signup");
					table.Add(".iii", "application/x-iphone");
					table.Add(".ief", "image/ief");
					table.Add(".ivf", "video/x-ivf");
					table.Add(".ins", "application/x-internet-signup");
					table.Add(".ico", "image/x-icon");
					// .jpg, .jpe and .jpeg all map to image/jpeg, while .jfif maps to image/pjpeg;
					// each key is matched as a whole, so there is no prefix or partial match.
					table.Add(".jpg", "image/jpeg");
					table.Add(".jfif", "image/pjpeg");
					table.Add(".jpe", "image/jpeg");
					table.Add(".jpeg", "image/jpeg");
					table.Add(".js", "application/x-javascript");
					table.Add(".lsx", "video/x-la-asf");
					table.Add(".latex", "application/x-latex");
					table.Add(".lsf", "video/x-la-asf");
					table.Add(".manifest", "application/x-ms-manifest");
					// Keys must include the leading dot, because Path.GetExtension returns the
					// extension with it; an entry added as mhtml without the dot would never be
					// found.
					table.Add(".mhtml", "message/rfc822");
					table.Add(".mny", "application/x-msmoney");
					table.Add(".mht", "message/rfc822");
					table.Add(".mid", "audio/mid");
					table.Add(".mpv2", "video/mpeg");
					table.Add(".man", "application/x-troff-man");
					table.Add(".mvb", "application/x-msmediaview");
					table.Add(".mpeg", "video/mpeg");
					table.Add(".m3u", "audio/x-mpegurl");
					table.Add(".mdb", "application/x-msaccess");
					table.Add(".mpp", "application/vnd.ms-project");
					table.Add(".m1v", "video/mpeg");
					table.Add(".mpa", "video/mpeg");
					table.Add(".me", "application/x-troff-me");
					table.Add(".m13", "application/x-msmediaview");
					table.Add(".movie", "video/x-sgi-movie");
					table.Add(".m14", "application/x-msmediaview");
					table.Add(".mpe", "video/mpeg");
					table.Add(".mp2", "video/mpeg");
					table.Add(".mov", "video/quicktime");
					table.Add(".mp3", "audio/mpeg");
					table.Add(".mpg", "video/mpeg");
					table.Add(".ms", "application/x-troff-ms");
					table.Add(".nc", "application/x-netcdf");
					table.Add(".nws", "message/rfc822");
					table.Add(".oda", "application/oda");
					table.Add(".ods", "application/oleobject");
					table.Add(".pmc", "application/x-perfmon");
					table.Add(".p7r", "application/x-pkcs7-certreqresp");
					table.Add(".p7b", "application/x-pkcs7-certificates");
					table.Add(".p7s", "application/pkcs7-signature");
					table.Add(".pmw", "application/x-perfmon");
					table.Add(".ps", "application/postscript");
					table.Add(".p7c", "application/pkcs7-mime");
					table.Add(".pbm", "image/x-portable-bitmap");
					table.Add(".ppm", "image/x-portable-pixmap");
					table.Add(".pub", "application/x-mspublisher");
					table.Add(".pnm", "image/x-portable-anymap");
					table.Add(".pml", "application/x-perfmon");
					table.Add(".p10", "application/pkcs10");
					table.Add(".pfx", "application/x-pkcs12");
					table.Add(".p12", "application/x-pkcs12");
					table.Add(".pdf", "application/pdf");
					table.Add(".pps", "application/vnd.ms-powerpoint");
					table.Add(".p7m", "application/pkcs7-mime");
					table.Add(".pko", "application/vndms-pkipko");
					table.Add(".ppt", "application/vnd.ms-powerpoint");
					table.Add(".pmr", "application/x-perfmon");
					table.Add(".pma", "application/x-perfmon");
					table.Add(".pot", "application/vnd.ms-powerpoint");
					table.Add(".prf", "application/pics-rules");
					table.Add(".pgm", "image/x-portable-graymap");
					table.Add(".qt", "video/quicktime");
					table.Add(".ra", "audio/x-pn-realaudio");
					table.Add(".rgb", "image/x-rgb");
					table.Add(".ram", "audio/x-pn-realaudio");
					table.Add(".rmi", "audio/mid");
					table.Add(".ras", "image/x-cmu-raster");
					table.Add(".roff", "application/x-troff");
					table.Add(".rtf", "application/rtf");
					table.Add(".rtx", "text/richtext");
					table.Add(".sv4crc", "application/x-sv4crc");
					table.Add(".spc", "application/x-pkcs7-certificates");
					table.Add(".setreg", "application/set-registration-initiation");
					table.Add(".snd", "audio/basic");
					table.Add(".stl", "application/vndms-pkistl");
					table.Add(".setpay", "application/set-payment-initiation");
					table.Add(".stm", "text/html");
					table.Add(".shar", "application/x-shar");
					table.Add(".sh", "application/x-sh");
					table.Add(".sit", "application/x-stuffit");
					table.Add(".spl", "application/futuresplash");
					table.Add(".sct", "text/scriptlet");
					table.Add(".scd", "application/x-msschedule");
					table.Add(".sst", "application/vndms-pkicertstore");
					table.Add(".src", "application/x-wais-source");
					table.Add(".sv4cpio", "application/x-sv4cpio");
					table.Add(".tex", "application/x-tex");
					table.Add(".tgz", "application/x-compressed");
					// Single-letter keys such as .t, .c, .h and .z match only that exact
					// extension, so file.tar resolves through .tar and never through .t.
					table.Add(".t", "application/x-troff");
					table.Add(".tar", "application/x-tar");
					table.Add(".tr", "application/x-troff");
					table.Add(".tif", "image/tiff");
					table.Add(".txt", "text/plain");
					table.Add(".texinfo", "application/x-texinfo");
					table.Add(".trm", "application/x-msterminal");
					table.Add(".tiff", "image/tiff");
					table.Add(".tcl", "application/x-tcl");
					table.Add(".texi", "application/x-texinfo");
					table.Add(".tsv", "text/tab-separated-values");
					table.Add(".ustar", "application/x-ustar");
					table.Add(".uls", "text/iuls");
					table.Add(".vcf", "text/x-vcard");
					table.Add(".wps", "application/vnd.ms-works");
					table.Add(".wav", "audio/wav");
					table.Add(".wrz", "x-world/x-vrml");
					table.Add(".wri", "application/x-mswrite");
					table.Add(".wks", "application/vnd.ms-works");
					table.Add(".wmf", "application/x-msmetafile");
					table.Add(".wcm", "application/vnd.ms-works");
					table.Add(".wrl", "x-world/x-vrml");
					table.Add(".wdb", "application/vnd.ms-works");
					table.Add(".wsdl", "text/xml");
					table.Add(".xml", "text/xml");
					table.Add(".xlm", "application/vnd.ms-excel");
					table.Add(".xaf", "x-world/x-vrml");
					table.Add(".xla", "application/vnd.ms-excel");
					table.Add(".xls", "application/vnd.ms-excel");
					table.Add(".xof", "x-world/x-vrml");
					table.Add(".xlt", "application/vnd.ms-excel");
					table.Add(".xlc", "application/vnd.ms-excel");
					table.Add(".xsl", "text/xml");
					table.Add(".xbm", "image/x-xbitmap");
					table.Add(".xlw", "application/vnd.ms-excel");
					table.Add(".xpm", "image/x-xpixmap");
					table.Add(".xwd", "image/x-xwindowdump");
					table.Add(".xsd", "text/xml");
					table.Add(".z", "application/x-compress");
					table.Add(".zip", "application/x-zip-compressed");
					// Default entry read by GetMimeTypeFromFileName; .* never comes back from
					// GetExtension as a real extension, so this key serves only as the fallback,
					// and removing it would make unmatched names return null.
					table.Add(".*", "application/octet-stream");

					// The field is set only after the local table is filled; until then every read
					// of Table takes the building path.
					_table = table;
				}
				return _table;
			}
		}

		public static string GetMimeTypeFromFileName(string fileName)
		{
			string extension = null;
			// On .NET Framework, GetExtension throws ArgumentException for names that contain
			// invalid path characters; the empty catch leaves extension null, so such names take
			// the .* default.
			try
			{
				// GetExtension returns the text from the last dot, including the dot. So
				// report.PDF gives .PDF and archive.tar.gz gives .gz, while a name with no dot
				// gives an empty string and a null name gives null.
				extension = System.IO.Path.GetExtension(fileName);
			}
			catch (Exception)
			{
			}

			// Null or empty extensions are replaced by the fallback key before the lookup, so
			// notes resolves through .* to application/octet-stream.
			if (string.IsNullOrEmpty(extension))
				extension = ".*";

			// The Hashtable indexer returns null for a missing key instead of throwing, so
			// photo.xyz yields null here and then takes the fallback below.
			string mimeType = (string)Table[extension];
			if (string.IsNullOrEmpty(mimeType))
				mimeType = (string)Table[".*"];
			// A traced case: report.PDF ends here as application/pdf through the case-insensitive
			// match on .pdf.
			return mimeType;
		}
	}

}
