/*
 * Builds the XPO class metadata and a per-logic data loading strategy that sets how deep each
 * member is loaded. PoZadaniTypuLogiky drives the setup. It extends every class info with aliases
 * and custom members, and collects the types reached through PevnaVazba links from the determining
 * type. It then reads the stored strategy text and walks the class graph from that type, setting a
 * depth for each member. ZapisStrategii later merges the getters recorded in a DatovyProstor into
 * the stored text and saves it on a background task, using one static list of strategies shared by
 * all instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;
using Torravio;
using Torravio.Model;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	public class AXDictionaryMetadata
    {
		public void Load()
		{
			
		}

		public AXDictionaryMetadata()
		{
		}
		
		public bool StrategieNactena{get;private set;}

		public Torravio.Framework.DataLoadingStrategy LoadingStrategy { get; private set; }

		/// <summary>
		/// Class infos reached from the determining type through PevnaVazba or
		/// VynutitSpusteniLogiky members; LzeZacachovatTabulku never reports these as cacheable,
		/// even when their table is cached.
		/// </summary>
		public List<DevExpress.Xpo.Metadata.XPClassInfo> TypyKValidaciInfos = new List<XPClassInfo>();

		/// <summary>
		/// The same types by ClassType; PridejPevneVazby uses this list as its visited set.
		/// </summary>
		public List<Type> TypyKValicaci = new List<Type>();


		/// <summary>
		/// When true, ZapisStrategii starts from the lines of the existing stored record and only
		/// appends new getters; no member of this class assigns it.
		/// </summary>
		private bool vyjdizestarestrategie = true;
		
		public Metadata Metadata { get; set; }
		
        /// <summary>
        /// When false, ZapisStrategii returns at once and PoZadaniTypuLogiky builds no
        /// LoadingStrategy.
        /// </summary>
        public static Boolean UseLoadingStrategy = true;

		public Type UrcujiciTypDatLogiky { get; set; }

		public string Logika { get; set; }

		public DevExpress.Xpo.Metadata.XPDictionary Dictionary { get; set; }

		private static readonly object StrategieLock = new object();
		
		private static DatovyProstor rulespace = new DatovyProstor();

		static DevExpress.Xpo.Session StrategieSession;

		/// <summary>
		/// Once loaded, the list is not queried again; records created in ZapisStrategii are added
		/// to it directly so later lookups find them.
		/// </summary>
		static List<Aplikace.StrategieNacitaniDat> _Strategie;
		public static List<Aplikace.StrategieNacitaniDat> Strategie
		{
			get
			{
				if (_Strategie != null)
				{
					return _Strategie;
				}
				// Double-checked locking: the outer check skips the lock after loading, and the
				// inner one keeps concurrent first calls from querying twice. The session is
				// created once, with locking disabled, and is reused to create and save new
				// records.
				lock (StrategieLock)
				{
					if (_Strategie == null)
					{
						if (StrategieSession == null)
						{
							var s = SupervisorCore.GetTSSession("background");
							s.LockingOption = LockingOption.None;
							StrategieSession = s;
						}
						_Strategie = StrategieSession.Query<StrategieNacitaniDat>().ToList();
					}
					return _Strategie;
				}
			}
		}

		private string DejStrategiiNacitaniDat()
		{
			StrategieNacitaniDat strategie;
			return DejStrategiiNacitaniDat(out strategie);
		}
		/// <summary>
		/// With a determining type, the lookup first tries a record for its DataInfo named Logika,
		/// then any record for that DataInfo, in list order. Without a type, only a record that has
		/// no DataInfo and a matching name counts. The result falls back to the DataInfo's own
		/// Strategie text, then to an empty string, so it is never null; the out value is null when
		/// no record matched.
		/// </summary>
		private string DejStrategiiNacitaniDat(out StrategieNacitaniDat strategie)
		{
			DataInfo di = null;
			if (UrcujiciTypDatLogiky != null)
			{
				di = SupervisorKlasikCore.DejDataInfo(UrcujiciTypDatLogiky);
				if (di != null)
				{
					strategie = Strategie.FirstOrDefault(x => x.Info?.Oid == di.Oid && x.Nazev == this.Logika);
					if (strategie == null)
					{
						strategie = Strategie.FirstOrDefault(x => x.Info?.Oid == di.Oid);
					}
				}
				else
				{
					strategie = null;
				}
			}
			else
			{
				strategie = Strategie.FirstOrDefault(x => x.Info == null && x.Nazev == this.Logika);
			}
			return strategie?.Strategie ?? di?.Strategie ??"";
		}
		private string NazevStrategieNacitaniDat()
		{
			return Logika;
		}

		private HashSet<DevExpress.Xpo.Metadata.XPClassInfo> strategiesSet = new HashSet<XPClassInfo>();

		List<XPMemberInfo> IsInStrategy = new List<XPMemberInfo>();
		

		/// <summary>
		/// The member is named after the data type name in T's metadata and is added only when that
		/// metadata exists.
		/// </summary>
		private static void AddDataMember<T>(DevExpress.Xpo.Metadata.XPClassInfo info)
		{
			var metadata = SupervisorCore.GetMetadata(typeof(T));
			if (metadata != null)
			{
				info.AddMember(new DataMemberInfo<T>(info, metadata.DataType.Name, metadata.DisplayName));
			}
		}

		/// <summary>
		/// logika is not passed on, so each class is updated with UpdateClassInfo's default null.
		/// </summary>
		public static void UpdateAllClassInfo(DevExpress.Xpo.Metadata.XPDictionary dictionary, String logika = null)
		{
			foreach (DevExpress.Xpo.Metadata.XPClassInfo info in dictionary.Classes)
			{
				AXDictionaryMetadata.UpdateClassInfo(info, dictionary);
			}
		}

		/// <summary>
		/// Each member is skipped when a member with that name already exists, so repeated calls
		/// for the same info add no duplicates. When logika is "nastaveni", only the two closing
		/// hooks run.
		/// </summary>
		private static void UpdateClassInfo(DevExpress.Xpo.Metadata.XPClassInfo info,DevExpress.Xpo.Metadata.XPDictionary dictionary, String logika = null)
		{
			if (logika != "nastaveni")
			{
				if (info != null)
				{
					if (info.ClassType == typeof(Doklad))
					{
						AddDataMember<DodaciList>(info);
						AddDataMember<FakturaVystavena>(info);
						AddDataMember<FakturaDosla>(info);
						AddDataMember<ObjednavkaDosla>(info);
						AddDataMember<Prijemka>(info);
					}

					if (info.ClassType == typeof(Zakazka))
					{
						AddDataMember<ObchodniZakazka>(info);
						AddDataMember<ServisniZakazka>(info);
						AddDataMember<Zapujcka>(info);
					}
					var metadata = SupervisorCore.GetMetadata(info.ClassType);
					if (metadata != null)
					{
						foreach (var pi in metadata.PersistentAliases)
						{
							if (!info.Members.Any(x => x.Name == pi.Name))
							{
								info.AddMember(new PopisMemberInfo(info, pi.Name,pi.Caption, pi.Expression, pi.DataType,	pi.Mask){GetFunc = (Func<object, object>) pi.GetFunc});
							}
						}

						foreach (var pi in metadata.Members.Values.Where(x=>x.IsUserDefined))
						{
							if (!info.Members.Any(x => x.Name == pi.Name))
							{
								new CustomMemberInfo(info, pi.Name, pi.DisplayName, pi.Mask, pi.MemberType,pi.IsClassInfoProvider ? dictionary.GetClassInfo(pi.MemberType) : null);
							}
						}

						foreach (var crmi in metadata.GetCustomRelations(info))
						{
							if (!info.Members.Any(x => x.Name == crmi.Name))
							{
								info.AddMember(crmi);
							}
						}

						foreach (var cmi in metadata.GetCustomMembers(info))
						{
							if (!info.Members.Any(x => x.Name == cmi.Name))
							{
								info.AddMember(cmi);
							}
						}
					}
				}
			}
			
			// These hooks run for every logika value, after the members above have been added.
			SupervisorCore.ApplicationSupervisor?.UpdateClassInfo(info);
			SupervisorCore.GetMetadata(info.ClassType)?.UpdateClassInfo(info);
		}

		/// <summary>
		/// Without an argument, this starts from the determining type; nothing happens if both are
		/// null.
		/// </summary>
		public void PridejValidacniLogiku(Type protyp = null)
		{
			if (protyp == null)
			{
				protyp = UrcujiciTypDatLogiky;
			}
			if (protyp != null)
			{
				PridejPevneVazby(this.TypyKValicaci,Dictionary.GetClassInfo(protyp));
			}
		}



		
		/// <summary>
		/// Example: the stored lines are "A;x" and "B;y" and the getters are "B;y" and "C;z". Only
		/// "C;z" is new, so the record is saved as the three lines "A;x", "B;y", "C;z". Every
		/// exception is swallowed.
		/// </summary>
		public void ZapisStrategii(DatovyProstor prostor)
		{
			try
			{

				if (!UseLoadingStrategy)
				{
					return;
				}
				if (!(MemberLoadingStrategy.UseOldStrategy))
				{
					var di = SupervisorKlasikCore.DejDataInfo(UrcujiciTypDatLogiky);

					var strategie = DejStrategiiNacitaniDat(out var oldstrategienacitani);
					if (prostor != null && prostor.getters.Any())
					{
						List<string> demands;
						
						if (this.vyjdizestarestrategie)
						{
							if(oldstrategienacitani != null && strategie != null)
							{
								var deleni = strategie.Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries);
								if (deleni?.Length > 0)
								{
									demands = new List<string>(deleni);
								}
								else
								{
									demands = new List<string>();
								}
							}
							else
							{
								demands = new List<string>();
							}
						}
						else
						{
							demands = new List<string>();
						}

						// A true flag means demands holds at least one line, so the Aggregate
						// below never runs on an empty list.
						var zmenaStrategie = false;

						foreach (var getter in prostor.getters)
						{
							if (!demands.Contains(getter))
							{
								zmenaStrategie = true;
								demands.Add(getter);
							}
						}

						if (zmenaStrategie == true)
						{
							// Saving runs on a thread-pool task. ZapisStrategii returns before it
							// finishes, and errors inside the task are swallowed.
							Task.Run(() =>
							{
								try
								{
									// A new record is created when none matched. It is also
									// created when the match came from the DataInfo-only fallback
									// under another name, so each Logika gets its own record.
									if (oldstrategienacitani == null || oldstrategienacitani.Nazev != this.NazevStrategieNacitaniDat())
									{
										oldstrategienacitani = new Aplikace.StrategieNacitaniDat(StrategieSession)
										{
											Nazev = this.NazevStrategieNacitaniDat()
										};
										if (this.UrcujiciTypDatLogiky != null)
										{
											oldstrategienacitani.Info = StrategieSession.GetObjectByKey<DataInfo>(di.Oid);
										}

										Strategie.Add(oldstrategienacitani);
									}
									oldstrategienacitani.Strategie = demands.Aggregate((x, y) => x + Environment.NewLine + y);
									oldstrategienacitani.Save();
								}
								catch (Exception e)
								{
								}
							});
						}
					}
				}
			}
			catch (Exception e)
			{
			}
			
		}

		private void setStrategy(DevExpress.Xpo.Metadata.XPClassInfo info, Boolean aspevnavazba)
		{
			
			// strategiesSet marks visited classes, which ends cycles between classes that
			// reference each other. Classes whose table is cached in the environment get no
			// settings.
			if (strategiesSet.Contains(info) || SupervisorCore.CurrentEnviroment.IsDatatypeCached(info.TableName))
			{
				return;
			}

			strategiesSet.Add(info);

			// The base class is walked with aspevnavazba true, so its PevnaVazba collections are
			// followed as well.
			if (info.PersistentBaseClass != null)
			{
				setStrategy(info.PersistentBaseClass, true);
			}
			foreach (XPMemberInfo mind in info.OwnMembers)
			{
				if (mind.IsPersistent && (mind.ReferenceType != null))
				{
					// References to AXDataObject subclasses are walked with aspevnavazba false, so
					// their PevnaVazba collections are not followed.
					if (mind.ReferenceType.ClassType.IsSubclassOf(typeof(AXDataObject)))
					{
						this.setStrategy(mind.ReferenceType, false);
					}
					// Depth for references: -1 when the target has descendants, is cacheable, or
					// is the single side of an association whose collection side carries
					// PevnaVazba. Depth 1 when the member is listed in the stored strategy, except
					// targets whose persistent base is Doklad, which get no setting. -1 in all
					// other cases.
					if (mind.ReferenceType.HasDescendants)
					{
						setInfo(mind, -1);
						continue;
					}
					else if (LzeZacachovatTabulku(mind.ReferenceType))	
					{
						setInfo(mind, -1);
						continue;
					}
					else
					{
						if (mind.IsAssociation && mind.GetAssociatedMember()?.IsCollection == true && mind.GetAssociatedMember().HasAttribute(typeof(PevnaVazbaAttribute)))
						{
							setInfo(mind, -1);
						}
						else if (IsInStrategy.Contains(mind))
						{
							if (mind.ReferenceType.PersistentBaseClass?.ClassType !=typeof(Doklad))
							{
								setInfo(mind, 1);
							}
						}
						else
						{
							setInfo(mind, -1);
						}
						
					}
					
				}
				else if (((mind.IsCollection && jepevnavazba(mind))) && aspevnavazba)
				{
					setStrategy(mind.CollectionElementType, true);
				}
				else if (mind.IsPersistent)
				{
					// Plain persistent members get 1 when listed and -1 otherwise; aliased members
					// are set only when listed.
					setInfo(mind, IsInStrategy.Contains(mind) ? 1 : -1);
				}
				else if (mind.IsAliased)
				{
					if (IsInStrategy.Contains(mind))
					{
						setInfo(mind, 1);
					}
				}
			}
		}
		

		bool jepevnavazba(DevExpress.Xpo.Metadata.XPMemberInfo mi)
		{
			return mi.HasAttribute(typeof(PevnaVazbaAttribute));
		}

		private void setInfo(DevExpress.Xpo.Metadata.XPMemberInfo info, int depth)
		{
			this.LoadingStrategy.SetStrategy(info.Owner.ClassType, info.Name, depth, false);
		}

		/// <summary>
		/// Dictionary, UrcujiciTypDatLogiky and Logika must be set before this is called.
		/// PridejValidacniLogiku must run before setStrategy, because LzeZacachovatTabulku reads
		/// the TypyKValidaciInfos it fills.
		/// </summary>
		internal void PoZadaniTypuLogiky()
		{
			AXDictionaryMetadata.UpdateAllClassInfo(Dictionary,Logika);
			PridejValidacniLogiku();
			if ((AXDatalayer.APICaching == false) && UseLoadingStrategy)
			{
				this.LoadingStrategy = new Torravio.Framework.DataLoadingStrategy(this.Dictionary);
				if (!this.StrategieNactena)
				{
					{
						var clinfo = Dictionary.GetClassInfo(UrcujiciTypDatLogiky);

						var strategie = DejStrategiiNacitaniDat();
						// Each line is read as "datatype;member". The first part resolves to a
						// DataInfo and its class info, the second to a member, and lines that
						// resolve to nothing are ignored.
						var input = new StringReader(strategie);
						while (true)
						{
							var m = input.ReadLine();
							if (m == null)
							{
								break;
							}
							var split = m.Split(';');

							var di = SupervisorKlasikCore.DejDataInfo(split[0]);
							if (di != null)
							{
								var ci = this.LoadingStrategy.Dictionary.GetClassInfo(di.ObjectDataType);
								if (ci != null)
								{
									var mi = ci.FindMember(split[1]);
									if (mi != null)
									{
										if (!IsInStrategy.Contains(mi))
										{
											// Members that reference the root type are not listed.
											// References to a sibling sharing the root's
											// persistent base are skipped too: with root R
											// deriving from B, a member pointing to S, which also
											// derives from B, is dropped.
											if (clinfo != mi.ReferenceType)
											{
												if (mi.ReferenceType != null && clinfo.PersistentBaseClass != null)
												{
													if (clinfo.PersistentBaseClass == mi.ReferenceType.PersistentBaseClass)
													{
														continue;
													}
												}

												IsInStrategy.Add(mi);
											}
										}
									}
								}
							}
						}


						// The fixed overrides for the two root types below are applied after the
						// walk, on top of its settings.
						setStrategy(this.LoadingStrategy.Dictionary.GetClassInfo(UrcujiciTypDatLogiky), true);

						if (UrcujiciTypDatLogiky == typeof(SkladovaKarta))
						{
							LoadingStrategy.SetStrategy(typeof(SkladovaKarta), "Polozka", 1, false);
						}
						
						if (UrcujiciTypDatLogiky == typeof(ServisniZakazka))
						{
							LoadingStrategy.SetDefaultStrategy<Vydejka>(1);
							LoadingStrategy.SetDefaultStrategy<ObjednavkaDosla>(1);
							LoadingStrategy.SetDefaultStrategy<PohybProduktu>(1);
							LoadingStrategy.SetDefaultStrategy<PozadavekNaProdukt>(1);
						}
					}
				}
			}
		}
		

		public virtual Int32? GetLoadingDepth(DevExpress.Xpo.Metadata.XPMemberInfo mi)
		{
			return this.GetLoadingDepthInternal(mi.Owner.ClassType, mi.Name,mi);
		}

		/// <summary>
		/// The base version returns null for every member; subclasses override it to supply a
		/// depth.
		/// </summary>
		public virtual int? GetLoadingDepthInternal(Type type, String propertyName, XPMemberInfo mi)
		{
			return null;
		}
		
		/// <summary>
		/// True only when the table is cached in the environment and the type is not among those
		/// reached through PevnaVazba links.
		/// </summary>
		public Boolean LzeZacachovatTabulku(DevExpress.Xpo.Metadata.XPClassInfo ci)
		{
			return SupervisorCore.CurrentEnviroment.IsDatatypeCached(ci.TableName) && !TypyKValidaciInfos.Contains(ci);
		}

		/// <summary>
		/// Depth-first walk that stops at types already in doTypu, so cycles end. It follows only
		/// members with PevnaVazba or VynutitSpusteniLogiky, into the collection element type or
		/// the referenced AXDataObject type.
		/// </summary>
		private void PridejPevneVazby(List<Type> doTypu,DevExpress.Xpo.Metadata.XPClassInfo proTyp)
		{
			if (proTyp == null)
			{
				return;
			}
			if(doTypu.Contains(proTyp.ClassType))
			{
				return;
			}
			
			doTypu.Add(proTyp.ClassType);

			
			if (!TypyKValidaciInfos.Contains(proTyp))
			{
				TypyKValidaciInfos.Add(proTyp);
			}

			foreach (var mi in proTyp.Members)
			{
				if (mi.HasAttribute(typeof(PevnaVazbaAttribute)) || mi.HasAttribute(typeof(VynutitSpusteniLogikyAttribute)))
				{
					DevExpress.Xpo.Metadata.XPClassInfo mici = null;
					if (mi.IsCollection)
					{
						mici = mi.CollectionElementType;
					}
					else if (typeof(AXDataObject).IsAssignableFrom(mi.MemberType))
					{
						mici = this.Dictionary.GetClassInfo(mi.MemberType);
					}
					
					if (mici != null)
					{
						PridejPevneVazby(doTypu,mici);
					}
				}
			}
		}
	}
}
