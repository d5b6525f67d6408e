/*
 * Stores incoming binary items in the BinaryDataDefBO table and writes their content to files in
 * the bin folder. OnProcessObject first copies a Level1, Level7 or Level8 representation into a
 * Level9 BinaryDataRR, and for Level1 items of the default type it makes a thumbnail. It then
 * parses the data type, inserts a new row or merges into the row with the same global ID and type,
 * and reports the result. WriteBinDataFiles runs last and replaces older files through DeleteFile.
 * A not-modified reply only stamps the row's response time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Zendanix.Belmerel.Shared;
using DORRIVIK.Shared.Backend;
using DORRIVIK.Shared.Backend.RR;
using Level1 = DORRIVIK.Shared.Backend.RR.V1_Level1;
using Level7 = DORRIVIK.Shared.Backend.RR.V1_Level7;
using Level8 = DORRIVIK.Shared.Backend.RR.V1_Level8;
using Level9 = DORRIVIK.Shared.Backend.RR.V1_Level9;

namespace DORRIVIK.Shared.WebQueue
{
	public class BinaryDataHandler : StandardHandlerBase
	{
		protected override List<ActionDoneResult> OnProcessObject(ResourceRepresentationBase rr, string login, string password)
		{
			var result = new List<ActionDoneResult>();

			var db = EDKMApplicationSource.Application.DB;

			Level9.BinaryDataRR binrr = null;

			// Level1 has no alternative data to copy, so for the default type a thumbnail is built
			// from Data instead.
			var level1rr = rr as Level1.BinaryDataRR;
			if (level1rr != null)
			{
				binrr = new Level9.BinaryDataRR();
				binrr.DataType = level1rr.DataType;
				binrr.Data = level1rr.Data;
				binrr.ModifiedOn = level1rr.ModifiedOn;
				binrr.CreatedOn = level1rr.CreatedOn;
				binrr.ModifiedBy = level1rr.ModifiedBy;
				binrr.CreatedBy = level1rr.CreatedBy;
				binrr.ValidAt = level1rr.ValidAt;
				binrr.GlobalID = level1rr.GlobalID;

				// Any exception while parsing, decoding or resizing is swallowed, so the item is
				// still stored, only without AlternativeData.
				try
				{
					EnumBinaryDataType? datatype = null;
					if (!string.IsNullOrEmpty(level1rr.DataType))
						datatype = StringExtensions.ToEnumFromStringValue<EnumBinaryDataType>(level1rr.DataType);

					// Only the enum's default value gets a thumbnail; every other Level1 type
					// leaves AlternativeData unset.
					if (datatype.HasValue && datatype.Value == default(EnumBinaryDataType))
					{
						var imagedata = Convert.FromBase64String(level1rr.Data);
						using (var imagestream = new MemoryStream(imagedata))
						{
							// The image is rotated and scaled to the GetWundThumbMPX size, and the
							// resulting stream is stored as Base64 alternative data.
							var thumbstream = BelmerelTask.Sync<Stream>(() =>
								EDKMApplicationSource.Application.PlatformDependentHelpers.FixImageRotationAndResize(imagestream, EDKMApplicationSource.Application.PlatformDependentHelpers.GetWundThumbMPX(), true), null);

							var thumbdata = new byte[thumbstream.Length];
							thumbstream.Read(thumbdata, 0, (int)thumbstream.Length);
							binrr.AlternativeData = Convert.ToBase64String(thumbdata);
						}
					}
				}
				catch (Exception)
				{
				}
			}
			else
			{
				// Level7 and Level8 already carry AlternativeData, which is copied as it stands.
				var level7rr = rr as Level7.BinaryDataRR;
				if (level7rr != null)
				{
					binrr = new Level9.BinaryDataRR();
					binrr.DataType = level7rr.DataType;
					binrr.Data = level7rr.Data;
					binrr.AlternativeData = level7rr.AlternativeData;
					binrr.ModifiedOn = level7rr.ModifiedOn;
					binrr.CreatedOn = level7rr.CreatedOn;
					binrr.ModifiedBy = level7rr.ModifiedBy;
					binrr.CreatedBy = level7rr.CreatedBy;
					binrr.ValidAt = level7rr.ValidAt;
					binrr.GlobalID = level7rr.GlobalID;
				}
				else
				{
					var level8rr = rr as Level8.BinaryDataRR;
					if (level8rr != null)
					{
						binrr = new Level9.BinaryDataRR();
						binrr.DataType = level8rr.DataType;
						binrr.Data = level8rr.Data;
						binrr.AlternativeData = level8rr.AlternativeData;
						binrr.ModifiedOn = level8rr.ModifiedOn;
						binrr.CreatedOn = level8rr.CreatedOn;
						binrr.ModifiedBy = level8rr.ModifiedBy;
						binrr.CreatedBy = level8rr.CreatedBy;
						binrr.ValidAt = level8rr.ValidAt;
						binrr.GlobalID = level8rr.GlobalID;
					}
				}
			}

			// A Level9 item is used as it is, with no copy.
			var level9rr = rr as Level9.BinaryDataRR;
			if (level9rr != null)
				binrr = level9rr;

			// An unknown representation type returns an empty list, after breaking into an
			// attached debugger.
			if (binrr == null)
			{
				if (Debugger.IsAttached)
					Debugger.Break();
				return result;
			}

			// A missing DataType, or one that gives no enum value, stops processing because rows
			// are keyed by type.
			EnumBinaryDataType? bintype = null;
			if (!string.IsNullOrEmpty(binrr.DataType))
				bintype = StringExtensions.ToEnumFromStringValue<EnumBinaryDataType>(binrr.DataType);

			if (!bintype.HasValue)
			{
				if (Debugger.IsAttached)
					Debugger.Break();
				return result;
			}

			// Rows match on global ID and type together, so one global ID can have one row per
			// type; rr.GlobalID equals binrr.GlobalID in every branch.
			BinaryDataDefBO bdef = db.Table<BinaryDataDefBO>().Where(x => x.GlobalID == rr.GlobalID && x.DataTypeInt == (int)bintype).FirstOrDefault();
			if (bdef == null)
			{
				bdef = new BinaryDataDefBO(binrr);
				// A new row starts at version 1 and counts as synced at that version.
				bdef.Version = 1;
				bdef.VersionSynced = 1;

				db.Insert(bdef);

				CheckMissingLookUps(bdef, login, password);

				var bo = new BinaryDataBO(bdef);

				result.Add(new ActionDoneResult()
				           	{
				           		globalID = bo.GlobalID,
				           		BO = bo,
				           		actiontype = ObjectProcessedEnum.CreatedNewDataObject,
				           	});
			}
			else
			{
				((EDKMBOBase)bdef).Merge(rr);

				// The merge reads the incoming rr, not the normalized copy, so a Level1 thumbnail
				// does not reach the row through this step.
				db.Update(bdef);

				CheckMissingLookUps(bdef, login, password);

				var bo = new BinaryDataBO(bdef);

				result.Add(new ActionDoneResult()
				           	{
				           		globalID = bo.GlobalID,
				           		BO = bo,
				           		actiontype = ObjectProcessedEnum.UpdatedDataObject,
				           	});
			}

			// Files are written after the row is saved, so an exception here leaves the row stored
			// but the files missing or stale.
			WriteBinDataFiles(binrr);

			return result;
		}

		/// <summary>
		/// Only data types 0 to 2 (WundPhoto to UserPhoto) are resized; any other type is written byte for byte.
		/// </summary>
		private static bool IsResizableImage(EnumBinaryDataType datatype)
		{
			return datatype >= EnumBinaryDataType.WundPhoto && datatype <= EnumBinaryDataType.UserPhoto;
		}

		private void WriteBinDataFiles(Level9.BinaryDataRR rr)
		{
			// Writes up to two files, named GlobalID, underscore, the type's string value, then
			// "_full" or "_alt"; an unparseable type writes neither.
			EnumBinaryDataType? datatype = null;
			if (!string.IsNullOrEmpty(rr.DataType))
				datatype = StringExtensions.ToEnumFromStringValue<EnumBinaryDataType>(rr.DataType);

			if (!datatype.HasValue)
				return;

			var bintype = datatype.Value;

			if (!string.IsNullOrEmpty(rr.Data))
			{
				var fullpath = Path.Combine(EDKMApplicationSource.Application.BinFolderPath, string.Format("{0}_{1}{2}", rr.GlobalID, EnumExtensions.GetStringValue(bintype), "_full"));
				// If the old file still exists after five delete attempts, the new content is
				// skipped.
				if (DeleteFile(fullpath))
				{
					byte[] data;
					// Photo types are rescaled to the smaller of the account's WD_MAXRESMPX and
					// the platform's GetWundPhotoMPX; for example, limits of 3 and 5 give 3.
					if (IsResizableImage(bintype))
					{
						var origdata = Convert.FromBase64String(rr.Data);
						using (var origstream = new MemoryStream(origdata))
						using (var resizedstream = BelmerelTask.Sync<Stream>(() =>
							EDKMApplicationSource.Application.PlatformDependentHelpers.FixImageRotationAndResize(origstream, Math.Min((double)EDKMApplicationSource.Application.CurrentAccountSettings.WD_MAXRESMPX, EDKMApplicationSource.Application.PlatformDependentHelpers.GetWundPhotoMPX()), true), null))
						{
							var resizeddata = new byte[resizedstream.Length];
							resizedstream.Read(resizeddata, 0, (int)resizedstream.Length);
							data = resizeddata;
						}
					}
					else
					{
						// Other types are decoded and written unchanged.
						data = Convert.FromBase64String(rr.Data);
					}

					using (var filestream = File.Create(fullpath))
					{
						filestream.Write(data, 0, data.Length);
						filestream.Flush();
						filestream.Close();
					}
				}
			}

			if (!string.IsNullOrEmpty(rr.AlternativeData))
			{
				// Alternative data is written exactly as received, with no resizing.
				var altpath = Path.Combine(EDKMApplicationSource.Application.BinFolderPath, string.Format("{0}_{1}{2}", rr.GlobalID, EnumExtensions.GetStringValue(bintype), "_alt"));
				if (DeleteFile(altpath))
				{
					var altdata = Convert.FromBase64String(rr.AlternativeData);
					using (var filestream = File.Create(altpath))
					{
						filestream.Write(altdata, 0, altdata.Length);
						filestream.Flush();
						filestream.Close();
					}
				}
			}
		}

		/// <summary>
		/// Tries up to five deletes while the file still exists and ignores each error; it returns
		/// true whenever the file is gone afterwards, including when it never existed.
		/// </summary>
		private bool DeleteFile(string filepath)
		{
			for (int attempt = 0; File.Exists(filepath) && attempt < 5; attempt++)
			{
				try
				{
					File.Delete(filepath);
				}
				catch
				{
				}
			}
			return !File.Exists(filepath);
		}

		protected override void OnProcessNotModified(Guid contentid)
		{
			base.OnProcessNotModified(contentid);

			var db = EDKMApplicationSource.Application.DB;

			// Matches the row's ID against the content ID and only records the time of the reply;
			// no content is rewritten.
			BinaryDataDefBO bdef = db.Table<BinaryDataDefBO>().Where(x => x.ID == contentid).FirstOrDefault();
			if (bdef != null)
			{
				bdef.LastResponseAt = DateTimeOffset.Now;
				db.Update(bdef);
			}
		}

		#region implemented abstract members of HandlerBase

		protected override Type TableDefType
		{
			get
			{
				return typeof(BinaryDataDefBO);
			}
		}

		protected override Type BOType
		{
			get
			{
				return typeof(BinaryDataBO);
			}
		}

		#endregion

	}
}
