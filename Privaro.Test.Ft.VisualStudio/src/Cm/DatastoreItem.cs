using System;
using System.Collections;
using System.Windows.Forms;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Script.Impl;
using System.IO;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	/// <summary>
	/// This method handles extra processing for datastores.
	/// Some of the APIS require filtering out helper files
	/// for FILE_HELPER, for example.  Meaning the NCSA API function
	/// has to be passed a string array that does not contain helper
	/// file names.	This explodes all the scripts and removes them
	/// from the list.
	/// </summary>
	internal class DatastoreItem:BaseItem, ISelectionItem
	{
		// The location of the project file on disk.  Datastores all
		// are contained within a Project File, so we need both pieces
		// of info to generate ClearCase commands.
		private String     m_sProjectLocation;


		/// <summary>
		/// Construct a datastore selection item.  The selection item is
		/// comprised of 1 or more ItemWraper object.  The ItemWrappers
		/// refer to the files inside the datastore.  Metadata and subitems
		/// are those items that require special care for cm.
		/// </summary>
		/// <param name="sProjectLocation"></param>
		/// <param name="eOperation"></param>
		/// <param name="bConvertHijackToCheckout"></param>
		public DatastoreItem(
				string sProjectLocation,
				CMOperation eOperation,
				bool bConvertHijackToCheckout) :base(DatastoreDefinition.GetDatastorePathForFile(new FileInfo(sProjectLocation)), eOperation, bConvertHijackToCheckout)
		{
			// The base constructor has already split the datastore path derived from the project
			// file.
			m_eType               = CMItemType.DATASTORE;
			m_sProjectLocation    = sProjectLocation;
			Create(eOperation);
		}

		private void Create(CMOperation eOperation)
		{
 			// Insure Datastore components are under cm before proceeding.
			if(CMOperation.UPDATE_OPERATION != eOperation)
			{
				// An update builds no details, so the detail list stays empty for that operation.
				CMDatastoreTransaction dsTrans = new CMDatastoreTransaction(m_sDatastoreLocation, m_sProjectLocation);
				FileLinkedList list = dsTrans.List();
				if(CMOperation.ADDTOCM_OPERATION != eOperation)
				{
					// Helper files are always cancelled if not added to cm
					list.Filter(9);
					list.Filter(8); // Sometimes left over, always ignore this file
				}

				IEnumerator listEnum = list.GetEnumerator();
				while (listEnum.MoveNext())
				{
					ItemDetail detail = new FileItemDetail(eOperation, m_sDatastoreLocation, (DiskObj)listEnum.Current);
					// Each detail is initialized before it is stored, so its permission is ready
					// for the viewers.
					detail.Init();
					m_detailList.Add(detail);
				}
			}
		}

		/// <summary>
		/// There is not a per file status for an update operation.
		///
		/// We always return true to enable operating on the datastore.
		/// </summary>
		/// <returns></returns>
		public override bool GetDoesHaveDetails()
		{
			if(m_eOperation == CMOperation.UPDATE_OPERATION)
			{
				return false;
			}
			else
			{
				return true;
			}
		}


		/// <summary>
		/// Returns the datastore name.
		/// </summary>
		/// <returns></returns>
		public override String GetElementName()
		{
			return GetDatastore();
		}


		/// <summary>
		/// This function returns and error message that describes the most
		/// restrictive vob/file attributes for this file.
		///
		/// If the item is not the one causing the error, then we've done something wrong
		/// by returning an error message that does not match the detail item selected in
		/// the selection details viewer.
		/// </summary>
		/// <returns></returns>
		public override String GetErrorMessage()
		{
			String errorMessage = base.GetErrorMessage();
			// For an update, a datastore outside the view overrides any detail message, because
			// the update has no details of its own.
			if(    (m_eOperation == CMOperation.UPDATE_OPERATION) &&
					!ClearCase.GetInstance().GetState(m_sDatastoreLocation).IsInView())
			{
				return Message.Fmt("wsw.cm.datastoreitem.notinview");
			}
			return errorMessage;
		}


		/// <summary>
		/// This function returns the most restrictive permission value.
		/// </summary>
		/// <returns></returns>
		public override CMItemStatus GetPermission()
		{
			CMItemStatus cmItemStatus = base.GetPermission();
			if(
					(m_eOperation == CMOperation.UPDATE_OPERATION) &&
						!ClearCase.GetInstance().GetState(m_sDatastoreLocation).IsInView())
			{
				// An update of a datastore outside the view is always blocked, even though it has
				// no details.
				cmItemStatus = CMItemStatus.NOT_ALLOWED;
			}
			return cmItemStatus;
		}


		/// <summary>
		/// Called by the CMItemSelectionMgr object to execute a
		/// cm operation.
		/// </summary>
		protected override void RunInternal(CMBaseTransaction cmd)
		{
			try
			{
				cmd.SetFilteredList(GetFilteredFileList());
				base.RunInternal(cmd);
			}
			catch(ClearCaseException e)
			{
				throw new RationalTestException(e.Message);
			}
		}


		/// <summary>
		/// <since>6.1</since>
		/// <version>$Revision: $ $Date:$</version>
		/// </summary>
		public void RegisterTypes()
		{
			CMDatastoreTransaction dsTrans = new CMDatastoreTransaction(m_sDatastoreLocation, m_sProjectLocation);
			dsTrans.RegisterTypes();
		}


		/// <summary>
		/// This method provides the standard feedback for displaying how far
		/// along the operation is.
		/// </summary>
		/// <since>6.1</since>
		/// <version>$Revision: $ $Date:$</version>
		public override void Run()
		{
            UIFeedback feedback = new UIFeedback();
			ShowCancelIfAppropriate(feedback, m_eOperation);
			// Show only the files selected, multiply by the number of items that the operation does to each file.

			feedback.SetItemCount(
				this.GetFeedbackItemCount() * GetFilteredFileList().Count,
				3);
            try
			{
				CMDatastoreTransaction DSTrans = new CMDatastoreTransaction(m_sDatastoreLocation, m_sProjectLocation, feedback);
				RunInternal(DSTrans);
			}
			finally
			{
				// Done runs even when the transaction throws, so the feedback is always closed.
				feedback.Done();
			}
		}
	}
}
