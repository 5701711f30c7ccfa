using UnityEngine;
using System;
using System.Collections.Generic;
using System.Threading;
namespace Alvanix.rLib {
	// --------------------------------------
	// シンプルなタスク呼出し管理の仕組み
	// --------------------------------------
	public class rSimpleTask : IDisposable
	{
		public const int SYSTEM_PRIORITY = 0;
		public const int USER_PRIORITY = 100;

		private static rSimpleTask _sInstance;

		private LinkedList<TaskData> _taskList = new LinkedList<TaskData>();
		private volatile bool _end;

		private rSimpleTask()
		{
			var thread = new Thread( () =>
			{
				while( !_end )
				{
					try
					{
						LinkedListNode<TaskData> node = null;
						lock( _taskList )
						{
							if( 0 < _taskList.Count )
							{
								node = _taskList.First;
							}
						}

						if( null != node )
						{
							// 先に外すので、例外を出したタスクも繰り返されない
							lock( _taskList )
							{
								_taskList.Remove( node );
							}

							// The action runs outside the lock, so Regist and Remove can proceed
							// while it runs. An exception skips the sleep and is swallowed by the
							// catch, and the loop goes on with the next task.
							node.Value.action();
						}
						Thread.Sleep( 50 );
					}
					catch( Exception )
					{
					}
				}
			} );

			thread.Start();
		}

		public static rSimpleTask I{
			get{
				return _sInstance;
			}
		}
		
		public static void CreateInstance()
		{
			if( null != _sInstance )
			{
				// The old worker stops after its current pass; tasks still queued there are not
				// moved to the new instance.
				_sInstance.Dispose();
			}
			_sInstance = new rSimpleTask();
		}
		public static void DestroyInstance()
		{
			_sInstance.Dispose();
			_sInstance = null;
		}
		
		public void Dispose()
		{
			// Only sets the flag; the thread exits once its current action and sleep finish, and
			// queued tasks are left unrun.
			_end = true;
		}

		private class TaskData
		{
			public Action action;
			public int priority;
			public TaskData(Action action, int pri)
			{
				this.action = action;
				priority = pri;
			}
		}

		public void Regist( int pri, Action action )
		{
			TaskData taskData = new TaskData( action, pri );
			lock( _taskList )
			{
				var node = _taskList.Last;
				while( null != node )
				{
					// With priorities 0, 100, 100 queued, a new 100 is placed after the second 100
					// and a new 0 after the 0; a value below every queued one reaches null and
					// goes first.
					if( node.Value.priority <= pri )
					{
						break;
					}

					node = node.Previous;
				}

				if( null == node )
				{
					_taskList.AddFirst( taskData );
				}
				else
				{
					_taskList.AddAfter( node, taskData );
				}
			}
		}
		public void Regist<TResult>( int pri, Func<TResult> func )
		{
			// The result is discarded. The wrapper is a new delegate, so Remove cannot find this
			// task by passing the original function.
			var action = new Action( () => { func(); } );

			TaskData taskData = new TaskData( action, pri );
			lock( _taskList )
			{
				var node = _taskList.Last;
				while( null != node )
				{
					if( node.Value.priority <= pri )
					{
						break;
					}
					
					node = node.Previous;
				}

				if( null == node )
				{
					_taskList.AddFirst( taskData );
				}
				else
				{
					_taskList.AddAfter( node, taskData );
				}
			}
		}

		public void Remove( Action action )
		{
			lock( _taskList )
			{
				var node = _taskList.First;
				while( null != node )
				{
					// Delegate equality compares target and method, and only the first matching
					// task is removed.
					if( node.Value.action == action )
					{
						_taskList.Remove( node );
						return;
					}
					node = node.Next;
				}
			}
		}

		private void FuncToAction<TResult>( Func<TResult> func ) { func(); }
	}
};
