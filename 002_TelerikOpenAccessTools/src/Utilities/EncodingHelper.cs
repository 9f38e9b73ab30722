namespace Telerik.OpenAccess.Tools.Utilities
{
	using System;
	using System.IO;
	using System.Text;

	public static class EncodingHelper
	{
		/// <summary>
		/// Returns Encoding.Default for a missing file, an empty file, or a file without a UTF-8
		/// byte order mark. Otherwise it returns the encoding StreamReader detected from the byte
		/// order mark.
		/// </summary>
		public static Encoding GetEncoding(string filePath)
		{
			if (filePath == null)
			{
				throw new ArgumentNullException("filePath");
			}

			Encoding encoding = Encoding.Default;

			if (!File.Exists(filePath))
			{
				return encoding;
			}

			try
			{
				using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				{
					if (fileStream.Length > 0)
					{
						using (StreamReader streamReader = new StreamReader(fileStream, true))
						{
							// Read at least one character so that CurrentEncoding is known
							char[] readBuffer = new char[1];
							// The character read is discarded; the read only forces BOM detection.
							int charCount = streamReader.Read(readBuffer, 0, 1);

							encoding = streamReader.CurrentEncoding;

							// Reset stream before continuing reading
							streamReader.BaseStream.Position = 0L;

							// StreamReader checks for all possible BOMs and reverts to its current encoding
							// if no BOM is found, thus check if it was Encoding.UTF8 (possible BOM)
							if (encoding == Encoding.UTF8)
							{
								byte[] Utf8BOM = encoding.GetPreamble();

								if (fileStream.Length >= Utf8BOM.Length)
								{
									byte[] potentialBOM = new byte[Utf8BOM.Length];

									// Reads raw bytes straight from the FileStream, bypassing the
									// reader's buffer.
									fileStream.Read(potentialBOM, 0, potentialBOM.Length);

									for (int i = 0; i < potentialBOM.Length; i++)
									{
										if (potentialBOM[i] != Utf8BOM[i])
										{
											// The first three bytes are not a UTF-8 BOM, so UTF-8
											// was only the reader's default and not a detected
											// encoding.
											encoding = Encoding.Default;
											return encoding;
										}
									}
								}
								else
								{
									encoding = Encoding.Default;
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			// Not reached with a null value on the paths above; it is kept as a last fallback.
			if (encoding == null)
			{
				encoding = Encoding.UTF8;
			}

			return encoding;
		}
	}
}
