/*
 * Holds the data behind a LoopScrollRect and keeps the view's cell count in step with it. The view
 * reads _filteredData, which is either a separate list this class never fills or the same list as
 * _allData when filtering is off. With custom data, the caller's list is used as is and AddData
 * and RemoveData do nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace DalleMex.Presentation
{
	public class ScrollPanel<T>
	{
		public LoopScrollRect ScrollView;
		private List<T> _allData = null;
		private List<T> _filteredData = null;
		private bool _activateCompleted = false;

		private bool _customData = false;
		private readonly bool _withFilter = false;

		public int MaxOnPage = 18;

		public ScrollPanel(bool withFilter = true, bool customData = false)
		{
			_customData = customData;
			_withFilter = withFilter;
			_allData = new List<T>();
			if (_withFilter)
			{
				_filteredData = new List<T>();
			}
			else
			{
				_filteredData = _allData;
			}
		}

		public void SetCustomData(List<T> data)
		{
			_customData = true;
			_allData = data;
			if (!_withFilter)
			{
				_filteredData = _allData;
			}
		}

		public void AddData(T data)
		{
			if (_customData) return;
			_allData.Add(data);
		}

		public void RemoveData(T data)
		{
			if (_customData) return;
			_allData.Remove(data);
		}

		public T GetDataAtIndex(int index)
		{
			return _filteredData[index];
		}

		public List<T> GetAllData()
		{
			return _allData;
		}

		public List<T> GetFilteredData()
		{
			return _filteredData;
		}
		
		public void Sort(Comparison<T> comparison)
		{
			_filteredData.Sort(comparison);
		}

		public void OnActivateParent()
		{
			_activateCompleted = false;
			ScrollView.LockedUpdate = true;
		}

		public void OnActivateParentCompleted()
		{
			_activateCompleted = true;
			ScrollView.LockedUpdate = false;
			if (ScrollView.totalCount != _filteredData.Count)
			{
				ScrollView.totalCount = _filteredData.Count;
			}
		}

		public void SetTotalCount(int count)
		{
			ScrollView.totalCount = count;
		}
		
		public void OnDeactivateParent()
		{
			_activateCompleted = false;
			ScrollView.LockedUpdate = true;
			ScrollView.ClearCells();
		}

		public void RefillCells(int offset = 0)
		{
			// Until activation completes, at most MaxOnPage cells are shown; for example, 30 items
			// with MaxOnPage 18 give 18 cells, while after completion, or with 12 items, the full
			// count is used.
			ScrollView.totalCount = _activateCompleted || _filteredData.Count <= MaxOnPage ? _filteredData.Count : MaxOnPage;
			ScrollView.RefillCells(offset);
		}

		public void RefreshCells()
		{
			ScrollView.RefreshCells();
		}

		public void Clear()
		{
			// Custom data is released, not cleared; _customData stays true, so AddData stays
			// disabled and _allData is null until the next SetCustomData call.
			if (_customData)
			{
				_allData = null;
			}
			else
			{
				_allData.Clear();
			}

			if (_withFilter)
			{
				_filteredData.Clear();
			}
			else
			{
				_filteredData = _allData;
			}
		}
	}
}
