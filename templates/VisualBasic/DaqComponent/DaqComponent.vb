$evalcomment$
Namespace $rootnamespace$
    Partial Public Class $fileinputname$Component
    End Class
End Namespace
