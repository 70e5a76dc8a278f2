namespace Pelvalio.PDA.Model
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Reflection;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="IXNOLOR")]
	public partial class PelvalioDataClassesDataContext : System.Data.Linq.DataContext
	{
		
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
    #region 可扩展性方法定义
    partial void OnCreated();
    #endregion
		
		public PelvalioDataClassesDataContext() : 
				base(global::Pelvalio.PDA.Model.Properties.Settings.Default.IXNOLORConnectionString, mappingSource)
		{
			OnCreated();
		}
		
		public PelvalioDataClassesDataContext(string connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public PelvalioDataClassesDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public PelvalioDataClassesDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public PelvalioDataClassesDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}
		
		public System.Data.Linq.Table<fit_carname> fit_carname
		{
			get
			{
				return this.GetTable<fit_carname>();
			}
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.upFile_UploadFileToFit")]
		public int upFile_UploadFileToFit([global::System.Data.Linq.Mapping.ParameterAttribute(DbType="VarChar(20)")] string fittingscoding, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileName", DbType="VarChar(512)")] string fileName, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileExtName", DbType="VarChar(50)")] string fileExtName, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileCategory", DbType="VarChar(2)")] string fileCategory, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileMemo", DbType="VarChar(MAX)")] string fileMemo, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileSize", DbType="Int")] System.Nullable<int> fileSize, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileContent", DbType="VarBinary(MAX)")] System.Data.Linq.Binary fileContent, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileUploaderId", DbType="VarChar(4)")] string fileUploaderId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileInternalCategory", DbType="Int")] System.Nullable<int> fileInternalCategory)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), fittingscoding, fileName, fileExtName, fileCategory, fileMemo, fileSize, fileContent, fileUploaderId, fileInternalCategory);
			return ((int)(result.ReturnValue));
		}
		
		[global::System.Data.Linq.Mapping.FunctionAttribute(Name="dbo.upFile_UploadFile")]
		public ISingleResult<upFile_UploadFileResult> upFile_UploadFile([global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileName", DbType="VarChar(512)")] string fileName, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileExtName", DbType="VarChar(50)")] string fileExtName, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileCategory", DbType="VarChar(2)")] string fileCategory, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileMemo", DbType="VarChar(MAX)")] string fileMemo, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileSize", DbType="Int")] System.Nullable<int> fileSize, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileContent", DbType="VarBinary(MAX)")] System.Data.Linq.Binary fileContent, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileUploaderId", DbType="VarChar(4)")] string fileUploaderId, [global::System.Data.Linq.Mapping.ParameterAttribute(Name="FileInternalCategory", DbType="Int")] System.Nullable<int> fileInternalCategory)
		{
			IExecuteResult result = this.ExecuteMethodCall(this, ((MethodInfo)(MethodInfo.GetCurrentMethod())), fileName, fileExtName, fileCategory, fileMemo, fileSize, fileContent, fileUploaderId, fileInternalCategory);
			return ((ISingleResult<upFile_UploadFileResult>)(result.ReturnValue));
		}
	}
	
	public partial class upFile_UploadFileResult
	{
		
		private int _FileId;
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FileId", DbType="Int NOT NULL")]
		public int FileId
		{
			get
			{
				return this._FileId;
			}
			set
			{
				this._FileId = value;
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.fit_carname")]
	public partial class fit_carname : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _id;
		
		private string _carname;
		
		private string _carEnglishName;
		
		private string _caraliss;
		
		private string _cartype;
		
		private string _carseriescode;
		
		private string _carfactory;
		
		private string _repaircarseries;
		
    #region 可扩展性方法定义
    partial void OnCreated();
    partial void OnidChanging(int value);
    partial void OnidChanged();
    partial void OncarnameChanging(string value);
    partial void OncarnameChanged();
    partial void OncarEnglishNameChanging(string value);
    partial void OncarEnglishNameChanged();
    partial void OncaralissChanging(string value);
    partial void OncaralissChanged();
    partial void OncartypeChanging(string value);
    partial void OncartypeChanged();
    partial void OncarseriescodeChanging(string value);
    partial void OncarseriescodeChanged();
    partial void OncarfactoryChanging(string value);
    partial void OncarfactoryChanged();
    partial void OnrepaircarseriesChanging(string value);
    partial void OnrepaircarseriesChanged();
    #endregion
		
		public fit_carname()
		{
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_id", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int id
		{
			get
			{
				return this._id;
			}
			set
			{
				if ((this._id != value))
				{
					this.OnidChanging(value);
					this.SendPropertyChanging();
					this._id = value;
					this.SendPropertyChanged("id");
					this.OnidChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_carname", DbType="VarChar(30) NOT NULL", CanBeNull=false)]
		public string carname
		{
			get
			{
				return this._carname;
			}
			set
			{
				if ((this._carname != value))
				{
					this.OncarnameChanging(value);
					this.SendPropertyChanging();
					this._carname = value;
					this.SendPropertyChanged("carname");
					this.OncarnameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_carEnglishName", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
		public string carEnglishName
		{
			get
			{
				return this._carEnglishName;
			}
			set
			{
				if ((this._carEnglishName != value))
				{
					this.OncarEnglishNameChanging(value);
					this.SendPropertyChanging();
					this._carEnglishName = value;
					this.SendPropertyChanged("carEnglishName");
					this.OncarEnglishNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_caraliss", DbType="VarChar(100) NOT NULL", CanBeNull=false)]
		public string caraliss
		{
			get
			{
				return this._caraliss;
			}
			set
			{
				if ((this._caraliss != value))
				{
					this.OncaralissChanging(value);
					this.SendPropertyChanging();
					this._caraliss = value;
					this.SendPropertyChanged("caraliss");
					this.OncaralissChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_cartype", DbType="VarChar(2) NOT NULL", CanBeNull=false)]
		public string cartype
		{
			get
			{
				return this._cartype;
			}
			set
			{
				if ((this._cartype != value))
				{
					this.OncartypeChanging(value);
					this.SendPropertyChanging();
					this._cartype = value;
					this.SendPropertyChanged("cartype");
					this.OncartypeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_carseriescode", DbType="VarChar(3) NOT NULL", CanBeNull=false)]
		public string carseriescode
		{
			get
			{
				return this._carseriescode;
			}
			set
			{
				if ((this._carseriescode != value))
				{
					this.OncarseriescodeChanging(value);
					this.SendPropertyChanging();
					this._carseriescode = value;
					this.SendPropertyChanged("carseriescode");
					this.OncarseriescodeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_carfactory", DbType="VarChar(2) NOT NULL", CanBeNull=false)]
		public string carfactory
		{
			get
			{
				return this._carfactory;
			}
			set
			{
				if ((this._carfactory != value))
				{
					this.OncarfactoryChanging(value);
					this.SendPropertyChanging();
					this._carfactory = value;
					this.SendPropertyChanged("carfactory");
					this.OncarfactoryChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_repaircarseries", DbType="VarChar(2) NOT NULL", CanBeNull=false)]
		public string repaircarseries
		{
			get
			{
				return this._repaircarseries;
			}
			set
			{
				if ((this._repaircarseries != value))
				{
					this.OnrepaircarseriesChanging(value);
					this.SendPropertyChanging();
					this._repaircarseries = value;
					this.SendPropertyChanged("repaircarseries");
					this.OnrepaircarseriesChanged();
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
