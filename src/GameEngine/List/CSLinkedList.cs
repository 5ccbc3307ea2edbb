/*
 * Wraps a LinkedList so that items can be removed while it is being walked with foreach. The list
 * hands out one shared enumerator, and Remove tells that enumerator about the removal so it can
 * step past a node that is about to be returned. The enumerator advances in Current rather than in
 * MoveNext, which fits foreach reading Current once per MoveNext.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace GameEngine.List
{
    class CSLinkedList<T> : IEnumerable
    {
        private LinkedList<T> m_list;
        /// <summary>
        /// One enumerator per list, reused by every GetEnumerator call; it is null until the first
        /// enumeration and again after Clear.
        /// </summary>
        private CSLinkedListEnumerator<T> m_enumerator;

        public CSLinkedList()
        {
            m_list = new LinkedList<T>();
        }

        public void Add(T item)
        {
            m_list.AddLast(item);
        }
        public bool Contains(T value)
        {
            return m_list.Contains(value);
        }
        public bool Remove(T item)
        {
            // If item is the enumerator's next node, the enumerator steps past it, so the walk
            // does not land on a removed node.
            if (m_enumerator != null)
            {
                m_enumerator.Remove(item);
            }
            return m_list.Remove(item);
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            if (m_enumerator == null)
            {
                m_enumerator = new CSLinkedListEnumerator<T>(m_list);
            }
            else
            {
                // A second enumeration, even one begun while another is running, restarts the
                // shared enumerator at the first node.
                m_enumerator.Reset();
            }
            return m_enumerator;
        }

        public int Count
        {
            get { return m_list.Count; }
        }

        public void Clear()
        {
            m_list.Clear();
            if (m_enumerator != null)
            {
                m_enumerator.Reset();
                // Dropping the enumerator makes the next GetEnumerator build a fresh one over the
                // emptied list.
                m_enumerator = null;
            }
        }
    }

    /******************
     * 
     * 链表迭代器
     ******************/
    class CSLinkedListEnumerator<T> : IEnumerator
    {
        private LinkedList<T> m_list;
        private LinkedListNode<T> m_nextNode;

        public CSLinkedListEnumerator(LinkedList<T> list)
        {
            m_list = list;
            m_nextNode = list.First;
        }

        public void Remove(T item)
        {
            if (m_nextNode == null)
            {
                return;
            }
            if (item.Equals(m_nextNode.Value))
            {
                m_nextNode = m_nextNode.Next;
            }
        }

        public bool MoveNext()
        {
            // Does not advance; Current does, so Current must be read exactly once after each true
            // MoveNext or nodes are skipped.
            return m_nextNode != null;
        }

        public void Reset()
        {
            m_nextNode = m_list.First;
        }

        public object Current
        {
            get
            {
                LinkedListNode<T> curNode = m_nextNode;
                m_nextNode = m_nextNode.Next;
                return curNode.Value;
            }
        }
    }
}
