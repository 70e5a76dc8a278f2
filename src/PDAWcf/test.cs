/*
 * Declares a WCF data contract holding one plain and two nullable 32-bit integers, all serialized
 * as data members.
 */
using System;
using System.ServiceModel.Web;
using System.Web;
using System.Runtime.Serialization;
using System.ServiceModel.Activation;
using System.ServiceModel;
using System.ServiceModel.Description;
using PDAWcf;
using GalreVio;
using System.Data.SqlClient;
using System.Security.Cryptography;
using LitJson;
using PrivaLia;

namespace PDAWcf
{
	[DataContract]
	public class test
	{
		[DataMember]
		public Int32 i { get; set; }

		/// <summary>
		/// Nullable, so a null or absent value deserializes as null rather than zero.
		/// </summary>
		[DataMember]
		public Int32? l { get; set; }

		[DataMember]
		public Int32? k { get; set; }
	}
}
