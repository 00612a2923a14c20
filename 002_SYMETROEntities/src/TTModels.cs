/*
 * List of TTModel objects built from a DataTable. Populate appends one model per row, in row
 * order, and the indexer casts each item back to TTModel.
 */
namespace SYMETRO.Entities
{
	using System;
	using System.Data;
	using System.Collections;

	public class TTModels : CollectionBase
	{
		public TTModels()
		{
		}//Ctor


		public void Populate(DataTable data, InformationDomainEnum informationDomain)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}//if
			// Rows are appended without clearing the list first, so calling Populate twice leaves
			// each row in the list twice.
			foreach (DataRow row in data.Rows)
			{
				TTModel model = new TTModel(row, informationDomain);
				InnerList.Add(model);
			}//foreach
		}//Populate


		public TTModel this[int index]
		{
			get
			{
				return (TTModel)InnerList[index];
			}//get 
		}//this

	}//Class
}//Namespace
