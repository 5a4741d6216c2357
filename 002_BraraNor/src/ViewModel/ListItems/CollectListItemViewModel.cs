/*
 * Text cell for a stored collect file. The text is the lower-cased file name with ".json" removed,
 * the detail is the file's last write time, and FileName keeps the name in its original case.
 */
using System;
using Xamarin.Forms;
using BraraNor.Logging;
using System.IO;

namespace BraraNor.ViewModel.ListItems
{
    public class CollectListItemViewModel : TextCellViewModel
    {
        public CollectListItemViewModel(FileInfo fileInfo)
            : base(fileInfo.Name.ToLower().Replace(TRIM_Ext, string.Empty), fileInfo.LastWriteTime.ToString())
        {
            ItemType = ListItemType.CollectItemType;

            FileName = fileInfo.Name;
        }

        const string TRIM_Ext = ".json";

        /// <summary>
        /// Filename.
        /// </summary>
        public string FileName { get; set; }

    }
}
