/*
 * Builds and runs one page of an XPO query over persisted objects T, projected to W. Load takes
 * the query from TorravioService and applies ordering, the optional where condition and the
 * full-text filter, then skip and take. It returns the projection as an array. The properties only
 * store parameters and never start a load.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Torravio.Framework;
using DevExpress.Xpo;
using Alvilia.Aplikace;

namespace Torravio.Mobile
{
	public class ItemsBase<T,W> : IItemsProvider<W>, IItemsBase , IItemsWithCondition<T> where T : DatovyObjekt
	{

		bool isBusy;

		public int BatchSize { get; set; }
		public bool OrderDescendingIfDoklad { get; set; } = true;


		public ItemsBase( Expression<Func<T, W>> selectexpr, Expression<Func<T,bool>> whereExpression = null)
        {
			SelectExpression = selectexpr;
			WhereExpression = whereExpression;
			BatchSize = 50;
		}

		public Expression<Func<T,W>> SelectExpression { get; private set; }

		Expression<Func<T, bool>> whereExpression;
		public Expression<Func<T, bool>> WhereExpression {
            get { return  whereExpression; } 
			set
			{
				if (whereExpression == value) return;
				whereExpression = value;
			}
		}



		string fulltextFilter;
		public string FulltextFilter {
			get { return fulltextFilter; }
			set
			{
				if (fulltextFilter == value) return;
				fulltextFilter = value;
			}
		}

		public async Task<System.Collections.Generic.IEnumerable<W>> Load(int skip=0)
		{
			var start = DateTime.Now;

			try
			{
				isBusy = true;

				var svc = SupervisorMobile.TorravioService;
				// A missing service or query yields null, which Items.Load treats as nothing to
				// show.
				if (svc == null) return null;
				var q = svc.Query<T>(true);
				if (q == null) return null;
				
				// Types implementing IBlokovaneCislo sort by Oid, descending by default, unless a
				// custom OrderBy or OrderByDesc is supplied. Other types sort by ThisString and
				// drop rows where it is empty.
				if (typeof(IBlokovaneCislo).IsAssignableFrom(typeof(T)))
				{
					if (OrderDescendingIfDoklad)
					{
						q = OrderByDesc == null
							? q.OrderByDescending(x => x.Oid)
							: OrderByDesc(q);
					}
					else
					{
						q = OrderBy == null
										? q.OrderBy(x => x.Oid)
										: OrderBy(q);

					}

				}
				else
				{
					q = q.OrderBy(x => x.ThisString).Where(x=>!string.IsNullOrEmpty(x.ThisString));
				}


				if (WhereExpression!=null)
					q = q.Where(this.WhereExpression);

				// Full-text criteria are built against the keywords property from the type's
				// metadata, which may be null.
				if (FulltextFilter != null)
                {
					var md = SupervisorCore.GetMetadata(typeof(T));
					var keywords = md?.KeywordsProperty;
					q = q.AddWherePart(FulltextFilter.GetFulltextCriteria(keywords)) ;
                }

				// For example, skip 50 with BatchSize 50 returns rows 51 to 100; a BatchSize of 0
				// or less removes the limit.
				if (skip > 0) q = q.Skip(skip);
				if (BatchSize > 0) q = q.Take(BatchSize);

				return await q.Select(SelectExpression).ToArrayAsync();

			}
			finally
			{
				
				isBusy = false;
			}

		}

		public Func<IQueryable<T>, IQueryable<T>> OrderBy { get; set; }

		public Func<IQueryable<T>, IQueryable<T>> OrderByDesc { get; set; }

	}
}
