/*
 * Base for plugin entities that run OnInsert Num times, count the successful calls in NumInserted,
 * and report progress and errors through the AddInfo and AddError callbacks. Insert stores the
 * shared data bag and chooses a path by ConnectToBD. Without a database, each iteration runs
 * directly. With one, a SQL Server connection is opened from Connection, all iterations share one
 * transaction, and the connection is closed afterwards. AddInfo, AddError and, for database
 * entities, Connection must be set before Insert.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using PluginBase.Database;
using PluginBase.Interfaces;

namespace PluginBase
{
    public abstract class EntityBase : IEntity
    {
        public int Num { get; set; }

        public int Order { get; set; }

        public string Description { get; set; }

        public int NumInserted { get; private set; }

        public ConnectionDto Connection { get; set; }

        public Action<string> AddInfo { get; set; }

        public Action<string> AddError { get; set; }

        public string Name { get; internal set; }

        public int OrderGroup { get; set; }

        public bool ConnectToBD { get; }

        protected IDataBag DataBag { get; set; }

        private IDbConnection Context { get; set; }

        protected EntityBase(string name, int order, bool connectToBD)
        {
            Name = name;
            Order = order;
            ConnectToBD = connectToBD;
        }

        public bool Insert(IDataBag dataBag)
        {
            // Reset so that a repeated Insert counts only its own run.
            NumInserted = 0;
            DataBag = dataBag;
            if (!ConnectToBD)
            {
                return InsertLogic();
            }

            return InsertDatabase();
        }

        /// <summary>
        /// An exception stops the remaining iterations, but NumInserted keeps the successes counted
        /// before it, unlike the database path.
        /// </summary>
        private bool InsertLogic()
        {
            var result = true;
            try
            {
                for (int i = 0; i < Num; i++)
                {
                    AddInfo($"Insert {Name} - Iteration: {i + 1}");
                    if (OnInsert(i))
                    {
                        NumInserted++;
                    }
                }
            }
            catch (Exception e)
            {
                AddError($"Insert {Name} - {e}");
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Returns false and reports through AddError, instead of throwing, when building or
        /// opening the connection fails.
        /// </summary>
        private bool Open()
        {
            bool result = true;
            try
            {
                Context = new SqlConnection($"Data Source={Connection.Server};" +
                                           $"initial catalog={Connection.Database}; User ID={Connection.User};" +
                                           $"Password={Connection.Password};Integrated Security={Connection.IntegratedSecurity};");
                Context.Open();
            }
            catch (Exception e)
            {
                AddError($"Open Connection: {e}");
                result = false;
            }
            return result;
        }

        private void Close()
        {
            if (Context != null && Context.State == ConnectionState.Open)
            {
                Context.Close();
            }
        }

        private bool InsertDatabase()
        {
            IDbTransaction trx = null;

            var ok = Open();
            try
            {
                // If Open failed, no iteration runs, and false is returned after Close.
                if (ok)
                {
                    trx = Context.BeginTransaction();
                    for (int i = 0; i < Num; i++)
                    {
                        AddInfo($"Insert {Name} - Iteration: {i + 1}");
                        if (OnInsert(i, trx))
                        {
                            NumInserted++;
                        }
                    }

                    // Commits only after every iteration, so a throw anywhere rolls back all rows
                    // inserted in this run.
                    trx.Commit();
                }
            }
            catch(Exception e)
            {
                // trx is null if BeginTransaction itself threw; nothing was inserted either way.
                trx?.Rollback();
                // Matches the rollback, since nothing from this run remains.
                NumInserted = 0;
                AddError($"Insert {Name} - {e}");
                ok = false;
            }
            finally
            {
                Close();
            }

            return ok;
        }

        /// <summary>
        /// trx is null on the non-database path; the return value says whether the iteration counts
        /// as inserted.
        /// </summary>
        protected abstract bool OnInsert(int iteration, IDbTransaction trx = null);
    }
}
