/*
 * Holds the file paths of list-view items chosen for a drag-and-drop of material files, in a form
 * .NET serialization can write and rebuild. The public constructor keeps only item Names that are
 * existing files, GetObjectData writes them under a fixed key, and the protected constructor reads
 * them back under that key during deserialization.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using FlamingoNXtSDK;

namespace FlamingoNXtNet
{
	[Serializable]
	public class FlamingoNXtMaterialFileListViewDragData : System.Runtime.Serialization.ISerializable
	{
		private string[] m_SelectedFiles;
		public string[] SelectedFiles 
		{ 
			get{return m_SelectedFiles;} 
		}

		public FlamingoNXtMaterialFileListViewDragData(ListView.SelectedListViewItemCollection selected)
		{
			// SelectedFiles stays null, not an empty array, when nothing is selected or no Name is
			// an existing file; for example, three selected items with one missing file give a
			// two-element array.
			if (selected != null && selected.Count > 0)
			{
				System.Collections.Generic.List<string> files = new System.Collections.Generic.List<string>(selected.Count);

				foreach (ListViewItem item in selected)
				{
					if (!String.IsNullOrEmpty(item.Name) && System.IO.File.Exists(item.Name))
					{
						files.Add(item.Name);
					}
				}

				m_SelectedFiles = ((files.Count > 0) ? new string[files.Count] : null);
				if (m_SelectedFiles != null)
				{
					for (int i = 0; i < files.Count; i++)
					{
						m_SelectedFiles[i] = files[i];
					}
				}
			}
			else
			{
				m_SelectedFiles = null;
			}
		}

		protected FlamingoNXtMaterialFileListViewDragData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			// This key must match the one written in GetObjectData; a stored null comes back as
			// null through the as cast.
			m_SelectedFiles = info.GetValue("DragDropSelectedFiles", typeof(string[])) as string[];
		}

		/// <summary>
		/// LinkDemand requires the immediate caller to hold SerializationFormatter permission under
		/// code access security.
		/// </summary>
		[System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			info.AddValue("DragDropSelectedFiles", m_SelectedFiles);

			// oddly drag drop doesn't work if SelectedFiles is the only serialized item
			byte[] dummyArray = new byte[100];
			for (int i = 0; i < dummyArray.Length; i++)
			{
				dummyArray[i] = 1;
			}
			// The deserializing constructor reads only DragDropSelectedFiles, so this entry is
			// ignored on the receiving side.
			info.AddValue("DragDropBytes", dummyArray);
		}
	}
}
