/*
 * Defines the serializable contracts exchanged with a service: task results with implicit
 * conversions, prefetch requests and their row data, statement batches, direct-query arguments,
 * cache content, file listings, and a request/response pair for one business operation. Each
 * member carries a DataMember Order that fixes its position in the contract, so existing numbers
 * should stay as they are when members are added. Query results nest as AxSelectedStatementResult,
 * which holds rows plus an int list named Types. Each row holds a list of byte-array values and a
 * PackedValues byte array.
 */
using Torravio.WMS;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Torravio.Shared.Model;
using System.ServiceModel;

namespace Torravio.Shared
{
		[System.Runtime.Serialization.DataContract()]
		public class AxTaskResult 
		{
			[System.Runtime.Serialization.DataMember(Order=1)]			
			public bool Result { get; set; }

			[System.Runtime.Serialization.DataMember(Order=2)]			
			public string Message { get; set; }

			[System.Runtime.Serialization.DataMember(Order=3)]			
			public bool DidWork { get; set; }

			public AxTaskResult() { }
		    /// <summary>
		    /// Sets only Result and Message. DidWork stays false unless it is set separately, and
		    /// none of the conversions below set it.
		    /// </summary>
		    public AxTaskResult(bool result, string message = null)
		    { 
		        Result = result;
                Message = message;
		    }

            /// <summary>
            /// Lets a result be tested directly, as in if (Save()). The instance must not be null,
            /// since Result is read without a check.
            /// </summary>
            public static implicit operator bool(AxTaskResult r)
            {
                return r.Result;
            }

		    /// <summary>
		    /// true converts to a success with no message, and false converts to a failure with no
		    /// message.
		    /// </summary>
		    public static implicit operator AxTaskResult(bool r)
            {
                return new AxTaskResult(r);
            }

            /// <summary>
            /// Keeps only the exception's message; its type and stack trace are not carried over.
            /// </summary>
            public static implicit operator AxTaskResult(Exception exception)
		    {
		        return new AxTaskResult(false, exception.Message);
		    }

            /// <summary>
            /// Any string converts to a failure: return "Stock missing"; yields Result false with
            /// that Message, so a string never produces a success.
            /// </summary>
            public static implicit operator AxTaskResult(string errorMessage)
            {
                return new AxTaskResult(false, errorMessage);
            }

            /// <summary>
            /// Reads Message, so a success built from true converts to null.
            /// </summary>
            public static implicit operator string(AxTaskResult r)
            {
                return r.Message;
            }

            public override string ToString() { return Message; }
        }

        /// <summary>
        /// Carries a typed payload. There is no constructor, so Result stays false and Message null
        /// until they are set, except through the conversion from T.
        /// </summary>
        [System.Runtime.Serialization.DataContract()]
		public class AxTaskResultData<T>
		{
			[System.Runtime.Serialization.DataMember(Order=1)]			
			public bool Result { get; set; }

			[System.Runtime.Serialization.DataMember(Order=2)]			
			public string Message { get; set; }

			[System.Runtime.Serialization.DataMember(Order=3)]			
			public T Data { get; set; }

			[System.Runtime.Serialization.DataMember(Order=4)]			
			public bool DidWork { get; set; }

            public static implicit operator bool(AxTaskResultData<T> r)
            {
                return r.Result;
            }

            public static implicit operator string(AxTaskResultData<T> r)
            {
                return r.Message;
            }

            /// <summary>
            /// Wrapping a value marks it as a success with no message. For example,
            /// AxTaskResultData&lt;int&gt; r = 7 gives Data 7 and Result true.
            /// </summary>
            public static implicit operator AxTaskResultData<T>(T value)
            {
                return new AxTaskResultData<T>() { Data = value, Result = true };
				
            }

            public override string ToString() { return Message; }
        }

        [System.Runtime.Serialization.DataContract()]
		public class AxDataValue 
		{
			[System.Runtime.Serialization.DataMember(Order=1)]	
			public byte[] Bytes { get; set; }
		}

		/// <summary>
		/// Holds the same bytes as AxDataValue plus an int Type. AxSessionDirectQueryParameters and
		/// AxSessionDirectQueryResult carry it as their Args.
		/// </summary>
		[System.Runtime.Serialization.DataContract()]
		public class AxDataValueEx
        {
			[System.Runtime.Serialization.DataMember(Order=1)]			
			public byte[] Bytes { get; set; }

			[System.Runtime.Serialization.DataMember(Order=2)]			
			public int Type { get; set; }
		}

		/// <summary>
		/// Describes what to prefetch through a DataType string, a Criteria string and a list of
		/// Paths, plus an IsEditable flag.
		/// </summary>
		[System.Runtime.Serialization.DataContract()]
		public class PrefetchedRequestDto 
		{
			[System.Runtime.Serialization.DataMember(Order=1)]			
			public string DataType { get; set; }

			[System.Runtime.Serialization.DataMember(Order=2)]			
			public string Criteria { get; set; }

			/// <summary>
			/// Paths starts empty on a constructed instance, as every list initialised here does. A
			/// serializer that skips constructors, as DataContractSerializer does, may leave it
			/// null.
			/// </summary>
			[System.Runtime.Serialization.DataMember(Order=3)]			
			public List<string> Paths { get; set; } = new List<string>();

			[System.Runtime.Serialization.DataMember(Order = 4)]
			public bool IsEditable { get; set; }

            /// <summary>
            /// Both document-number members are nullable, so null means not supplied while 0
            /// remains a real value. IncludeDataToBeCached defaults to false.
            /// </summary>
            [System.Runtime.Serialization.DataMember(Order = 5)]
            public int? NewDocumentNumberSerieOid { get; set; }

            [System.Runtime.Serialization.DataMember(Order = 6)]
            public long? NewDocumentNumberSerieNumber { get; set; }

            [System.Runtime.Serialization.DataMember(Order = 7)]

            public bool IncludeDataToBeCached { get; set; }
        }

		/// <summary>
		/// Flattens an exception into plain strings so it can cross the wire without the exception
		/// type. Like PrefetchedDataDto, its Order numbering starts at 0.
		/// </summary>
		[System.Runtime.Serialization.DataContract()]
		public class AxGRPCError
		{
			[System.Runtime.Serialization.DataMember(Order=0)]
			public string Message { get; set; }

			[System.Runtime.Serialization.DataMember(Order=1)]
			public string StackTrace { get; set; }
			
			[System.Runtime.Serialization.DataMember(Order=2)]
			public string InnerException { get; set; }

			[System.Runtime.Serialization.DataMember(Order=3)]
			public string Source { get; set; }

			[System.Runtime.Serialization.DataMember(Order=4)]
			public string TargetSite { get; set; }
		}

		[System.Runtime.Serialization.DataContract()]
		public class PrefetchedDataDto 
		{
			/// <summary>
			/// Error sits beside the data rather than replacing it. Because Data starts as an empty
			/// list, a failed load can look like a result with no rows unless Error is checked.
			/// </summary>
			[System.Runtime.Serialization.DataMember(Order=0)]			
			public AxGRPCError Error { get; set; }

			[System.Runtime.Serialization.DataMember(Order=1)]			
			public List<AxSelectedStatementResult> Data { get; set; } = new List<AxSelectedStatementResult>();

            [System.Runtime.Serialization.DataMember(Order=2)]		
			public System.TimeSpan LoadingTime { get; set; }

			[System.Runtime.Serialization.DataMember(Order=3)]			
			public List<AxSerieNumberInUse> DocumentNumbers { get; set; } = new List<AxSerieNumberInUse>();

			[System.Runtime.Serialization.DataMember(Order=4)]			
			public string Protocol { get; set; }
		}

		[System.Runtime.Serialization.DataContract()]
		public class AxStatementBatch
		{
			/// <summary>
			/// Each statement travels as an AxBytesSerialization, its bytes paired with two long
			/// values, ServerMs and ServerDbMs.
			/// </summary>
			[System.Runtime.Serialization.DataMember(Order=1)]			
			public List<AxBytesSerialization> Statements { get; set; } = new List<AxBytesSerialization>();
		}

		[System.Runtime.Serialization.DataContract()]
		public class AxSessionDirectQueryParameters 
		{
			[System.Runtime.Serialization.DataMember(Order=1)]			
			public string Command { get; set; } = string.Empty;

			[System.Runtime.Serialization.DataMember(Order=2)]			
			public AxDataValueEx Args { get; set; }
		}

		[System.Runtime.Serialization.DataContract()]
		public class AxSessionDirectQueryResult 
		{
			[System.Runtime.Serialization.DataMember(Order=1)]			
			public AxDataValueEx Args { get; set; }
		}

		/// <summary>
		/// Carries the same kind of row sets as PrefetchedDataDto's Data list, with a Protocol
		/// string but with no error, timing or document numbers.
		/// </summary>
		[System.Runtime.Serialization.DataContract()]
		public class AxSelectedDataResult 
		{
			[System.Runtime.Serialization.DataMember(Order=1)]			
			public List<AxSelectedStatementResult> ResultSet { get; set; } = new List<AxSelectedStatementResult>();

			[System.Runtime.Serialization.DataMember(Order=2)]			
			public string Protocol { get; set; }
		}

		[System.Runtime.Serialization.DataContract()]
		public class AxCacheData
		{
			[System.Runtime.Serialization.DataMember(Order=1)]			
			public string Statement { get; set; }

			[System.Runtime.Serialization.DataMember(Order=2)]			
			public AxSelectedStatementResult Result { get; set; }
		}

		/// <summary>
		/// Pairs each statement string with its AxSelectedStatementResult through AxCacheData.
		/// </summary>
		[System.Runtime.Serialization.DataContract()]
		public class AxCacheContent 
		{
			[System.Runtime.Serialization.DataMember(Order=1)]			
			public List<AxCacheData> CacheData { get; set; } = new List<AxCacheData>();
		}

		[System.Runtime.Serialization.DataContract()]
		public class AxSelectedStatementResult
		{
            /// <summary>
            /// Rows and Types start empty. Within each row, the Values list and the PackedValues
            /// array are independent members.
            /// </summary>
            [System.Runtime.Serialization.DataMember(Order = 1)]
            public List<AxSelectedStatementResultRow> Rows { get; set; } = new List<AxSelectedStatementResultRow>();

            [System.Runtime.Serialization.DataMember(Order = 2)]
            public List<int> Types { get; set; } = new List<int>();
        }

		[System.Runtime.Serialization.DataContract()]
		public class AxSelectedStatementResultRow 
		{
			[System.Runtime.Serialization.DataMember(Order=1)]			
			public List<AxDataValue> Values { get; set; } = new List<AxDataValue>();

			[System.Runtime.Serialization.DataMember(Order=2)]			
			public byte[] PackedValues { get; set; }
		}

		[System.Runtime.Serialization.DataContract()]
		public class AxBytesSerialization 
		{
			[System.Runtime.Serialization.DataMember(Order=1)]			
			public byte[] Bytes { get; set; }

            [System.Runtime.Serialization.DataMember(Order=2)]
            public long ServerMs { get; set; }

            [System.Runtime.Serialization.DataMember(Order = 3)]
            public long ServerDbMs { get; set; }
        }

		[System.Runtime.Serialization.DataContract()]
		public class AxFileInfo 
		{
			[System.Runtime.Serialization.DataMember(Order=1)]			
			public int Oid { get; set; }

			[System.Runtime.Serialization.DataMember(Order=2)]			
			public string FullName { get; set; }

			[System.Runtime.Serialization.DataMember(Order=3)]			
			public DateTime Date { get; set; }

			[System.Runtime.Serialization.DataMember(Order = 4)]
			public string Url { get; set; }

			[System.Runtime.Serialization.DataMember(Order = 5)]
			public long Velikost { get; set; }
		}

		/// <summary>
		/// Success defaults to true, so a result reports failure only when code sets it to false.
		/// FileInfos has no default and may be null.
		/// </summary>
		[System.Runtime.Serialization.DataContract()]
		public class AxDataObjectFilesServiceResult
		{
			[System.Runtime.Serialization.DataMember(Order=1)]			
			public System.Collections.Generic.IEnumerable<AxFileInfo> FileInfos { get; set; }

			[System.Runtime.Serialization.DataMember(Order=2)]			
			public byte[] Bytes { get; set; }

			[System.Runtime.Serialization.DataMember(Order=3)]			
			public bool Success { get; set; } = true;

			[System.Runtime.Serialization.DataMember(Order=4)]			
			public string Message { get; set; }
		}

		[System.Runtime.Serialization.DataContract()]
		public class AxDataObjectFilesServiceParameters 
		{
			/// <summary>
			/// Guid is nullable, so a request can leave it out and carry only a Url.
			/// </summary>
			[System.Runtime.Serialization.DataMember(Order=1)]			
			public System.Guid? Guid { get; set; }

			[System.Runtime.Serialization.DataMember(Order = 2)]
			public string Url { get; set; }
		}

		/// <summary>
		/// Carries 21 ordered members: a Guid, ten bools, three decimals, five ints and two
		/// nullable DateTimes. The nullable dates are null when unset rather than
		/// DateTime.MinValue, while decimals and ints default to 0. TisknoutParagon is an int,
		/// while the other Tisknout members are bools.
		/// </summary>
		[System.Runtime.Serialization.DataContract()]
		public class AxDokonceniZapujckyRequest
		{
			[System.Runtime.Serialization.DataMember(Order=1)]			
			public System.Guid ZakazkaOid { get; set; }

			[System.Runtime.Serialization.DataMember(Order=2)]			
			public bool VratitJistinu { get; set; }

			[System.Runtime.Serialization.DataMember(Order=3)]			
			public decimal VratitCastkuJistiny { get; set; }

			[System.Runtime.Serialization.DataMember(Order=4)]			
			public System.Nullable<System.DateTime> DatumVratkyJistina { get; set; }

			[System.Runtime.Serialization.DataMember(Order=5)]			
			public bool Vyuctovat { get; set; }

			[System.Runtime.Serialization.DataMember(Order=6)]			
			public System.Nullable<System.DateTime> DatumVyuctovani { get; set; }

			[System.Runtime.Serialization.DataMember(Order=7)]			
			public bool VyuctovatNaFakturu { get; set; }

			[System.Runtime.Serialization.DataMember(Order=8)]			
			public bool VyuctovatNaParagon { get; set; }

			[System.Runtime.Serialization.DataMember(Order=9)]			
			public decimal CastkaHotove { get; set; }

			[System.Runtime.Serialization.DataMember(Order=10)]			
			public decimal CastkaKartou { get; set; }
			
			[System.Runtime.Serialization.DataMember(Order=11)]			
			public bool TisknoutPredavaciProtokol { get; set; }
			
			[System.Runtime.Serialization.DataMember(Order=12)]			
			public bool TisknoutSmlouvu { get; set; }

			[System.Runtime.Serialization.DataMember(Order=13)]			
			public bool TisknoutVratkuJistiny { get; set; }

			[System.Runtime.Serialization.DataMember(Order=14)]			
			public int TisknoutParagon { get; set; }

			[System.Runtime.Serialization.DataMember(Order=15)]			
			public int KlicSestavyParagonu { get; set; }
			
			[System.Runtime.Serialization.DataMember(Order=16)]			
			public bool StornovatDL { get; set; }

			[System.Runtime.Serialization.DataMember(Order=17)]			
			public bool Fakturovatdl { get; set; }

			[System.Runtime.Serialization.DataMember(Order=18)]			
			public int PocetKopiiFV { get; set; }

			[System.Runtime.Serialization.DataMember(Order=19)]			
			public int KlicSestavyFV { get; set; }

			[System.Runtime.Serialization.DataMember(Order=20)]			
			public int OidZpusobuUhradyFaktury { get; set; }

			[System.Runtime.Serialization.DataMember(Order=21)]			
			public bool ZobrazitDokladJistiny { get; set; }
		}

		/// <summary>
		/// Returns three byte-array reports, each followed by an int oid member (DodaciListOid,
		/// FakturaVystavenatOid, JistinaOid), plus a Message.
		/// </summary>
		[System.Runtime.Serialization.DataContract()]
		public class AxDokonceniZapujckyResponse 
		{
			[System.Runtime.Serialization.DataMember(Order=1)]			
			public byte[] DodaciListReport { get; set; }

			[System.Runtime.Serialization.DataMember(Order=2)]			
			public int DodaciListOid { get; set; }

			[System.Runtime.Serialization.DataMember(Order=3)]
			public byte[] FakturaVystavenaReport { get; set; }

			[System.Runtime.Serialization.DataMember(Order=4)]
			public int FakturaVystavenatOid { get; set; }

			[System.Runtime.Serialization.DataMember(Order=5)]			
			public byte[] JistinaReport { get; set; }

			[System.Runtime.Serialization.DataMember(Order=6)]
			public int JistinaOid { get; set; }

			[System.Runtime.Serialization.DataMember(Order=7)]			
			public string Message { get; set; }
		}
}
